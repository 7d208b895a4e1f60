/*
 * Asset that holds the current announcer clips; SetReplicks replaces the whole array with the
 * clips passed in.
 */
using UnityEngine;

namespace Script.Data
{
    [CreateAssetMenu(fileName = "AnouncerProvider", menuName = "Data/AnouncerProvider", order = 0)]

    public class AnouncerDataProvider : ScriptableObject
    {
        public AudioClip[] AnnouncerReplic;

        public void SetReplicks(params AudioClip[] replics)
        {
            AnnouncerReplic = replics;
        }
    }
}
