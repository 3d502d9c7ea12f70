/*
 * Holds one on/off flag each for the cursor, measure and edit bars, vertical and horizontal, and
 * copies them with a shallow member-wise clone.
 */
namespace BradeRo
{
    public class Utility_ToolEnabled
    {
        public bool CurBarV;
        public bool CurBarH;
        public bool MesBarV1;
        public bool MesBarV2;
        public bool MesBarH1;
        public bool MesBarH2;
        public bool EditBarV1;
        public bool EditBarV2;

        public Utility_ToolEnabled Clone()
        {
            return (Utility_ToolEnabled)MemberwiseClone();
        }
    }
}
