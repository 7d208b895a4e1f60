// Stand-in for UnityEngine.QualitySettings, written for this project: it holds the values the
// game sets.
namespace UnityEngine
{
    public static class QualitySettings
    {
        public static int asyncUploadTimeSlice { get; set; }
        public static int asyncUploadBufferSize { get; set; }
    }
}
