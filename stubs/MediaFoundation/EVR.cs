// Stand-in for the managed Media Foundation wrapper, written from its callers in src/BradeRo.
// MediaFoundation.EVR: the video renderer's display control.

using MediaFoundation.Misc;

namespace MediaFoundation.EVR
{
    /// <summary>
    /// Rectangle in normalized coordinates (0..1).
    /// </summary>
    public class MFVideoNormalizedRect
    {
        public float left;
        public float top;
        public float right;
        public float bottom;
    }

    /// <summary>
    /// Position and repaint of the video renderer's picture.
    /// </summary>
    public interface IMFVideoDisplayControl
    {
        HResult RepaintVideo();
        HResult SetVideoPosition(MFVideoNormalizedRect pnrcSource, MFRect prcDest);
    }
}
