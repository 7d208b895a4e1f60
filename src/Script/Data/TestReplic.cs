/*
 * Pairs an audio clip with an announcer name, copied on assignment.
 */
using UnityEngine;

namespace Script.Data
{
	public struct TestReplic
	{
		public AudioClip Replic;
		public string AnnouncerName;
	}
}
