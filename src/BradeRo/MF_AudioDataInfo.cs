using System;

// Info über den geladenen Ton. Hier z.B. ob mono oder stereo

namespace BradeRo
{
    /// <summary>
    /// Serializable, so that DeepClone can copy it. Clone returns a separate copy made by
    /// Utility_Object.DeepClone.
    /// </summary>
    [Serializable]
    public class MF_AudioDataInfo : IClone<MF_AudioDataInfo>
    {
        public int Channels;       // 1:mono 2:stereo
        public int SamplePerSec;
        public int BitsPerSample;
        public int BytesPerSec;

        // Clone
        public MF_AudioDataInfo Clone() => Utility_Object.DeepClone(this);
    }
}
