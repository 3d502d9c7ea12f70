/*
 * Keeps six independent hide conditions in one integer bit mask and exposes each as a boolean
 * property. Each flag constant is a different power of two. A getter therefore tests only its own
 * bit, and a setter ORs that bit in or ANDs with its complement, leaving the other five bits
 * untouched. A new instance starts with the mask at 0, so all six properties read false until they
 * are set. The private int is the only state this serializable class holds.
 */
using System;
using System.Windows.Forms;

namespace BradeRo
{
    [Serializable()]
    public class HideStatus
    {
        /// <summary>
        /// Values 1, 2, 4, 8, 16 and 32 use bits 0 to 5; another flag would need 64, since reusing
        /// a value would tie two properties to one bit.
        /// </summary>
        private const int gOutOfArea  = 1;
        private const int gDeform     = 2;
        private const int gResize     = 4;
        private const int gUnSelected = 8;
        private const int gMinimize   = 16;
        private const int gAddNew     = 32;

        /// <summary>
        /// Combined mask of the flags above; for example, OutOfArea and Resize both set gives 1 | 4
        /// = 5.
        /// </summary>
        private int gHide;

        public bool OutOfArea
        {
            get
            {
                // Any non-zero AND result means this bit is set, whatever the other bits hold.
                if((gHide & gOutOfArea) != 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            set
            {
                if(value)
                {
                    gHide |= gOutOfArea; // set true
                }
                else
                {
                    // Example: with the mask at 5, ANDing with ~1 leaves 4, so Resize stays set.
                    gHide &= ~gOutOfArea; // set false
                }
            }
        }
        public bool Deform
        {
            get
            {
                if((gHide & gDeform) != 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            set
            {
                if(value)
                {
                    gHide |= gDeform; // set true
                }
                else
                {
                    gHide &= ~gDeform; // set false
                }
            }

        }
        public bool Resize
        {
            get
            {
                if((gHide & gResize) != 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            set
            {
                if(value)
                {
                    gHide |= gResize; // set true
                }
                else
                {
                    gHide &= ~gResize; // set false
                }
            }
        }
        public bool UnSelected
        {
            get
            {
                if((gHide & gUnSelected) != 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            set
            {
                if(value)
                {
                    gHide |= gUnSelected; // set true
                }
                else
                {
                    gHide &= ~gUnSelected; // set false
                }
            }
        }
        public bool Minimize
        {
            get
            {
                if((gHide & gMinimize) != 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            set
            {
                // Setting a bit that is already set, or clearing one already clear, leaves the
                // mask as it was.
                if(value)
                {
                    gHide |= gMinimize; // set true
                }
                else
                {
                    gHide &= ~gMinimize; // set false
                }
            }
        }
        /// <summary>
        /// Highest bit in use; same test-and-mask pattern as the five properties above.
        /// </summary>
        public bool AddNew
        {
            get
            {
                if((gHide & gAddNew) != 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            set
            {
                if(value)
                {
                    gHide |= gAddNew; // set true
                }
                else
                {
                    gHide &= ~gAddNew; // set false
                }
            }
        }
    }
}
