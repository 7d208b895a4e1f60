/*
 * Holds each announcer's clip list in an asset and answers lookups across them: a single named
 * clip from every announcer, or the full clip list of one announcer.
 */
using System;
using System.Collections.Generic;

using System.Linq;
using UnityEngine;

namespace Script.Data
{
    [CreateAssetMenu(fileName = "Anouncers", menuName = "Data/Anouncers", order = 0)]
    public class AnouncerDataHolder : ScriptableObject
    {
        public AnouncerData[] AllAnouncerData;

        public TestReplic[] GetTestReplics(string replicName)
        {
            // A stack makes ToArray return the entries in reverse order of AllAnouncerData, so
            // announcers A, B, C come back as C, B, A.
            Stack<TestReplic> result = new Stack<TestReplic>();

            foreach (AnouncerData anouncerData in AllAnouncerData)
            {
                result.Push(new TestReplic()
                {
                    Replic = anouncerData.Replicks.FirstOrDefault(e => e.name == replicName),
                    AnnouncerName = anouncerData.AnouncerName
                });
            }
            return result.ToArray();
        }

        public AudioClip[] GetReplicsByAnnouncerName(string announcerName)
        {
            return AllAnouncerData.FirstOrDefault(e => e.AnouncerName.Equals(announcerName)).Replicks;
        }
    }

    [Serializable]
    public class AnouncerData
    {
        public string AnouncerName;
        public AudioClip[] Replicks;
    }
}
