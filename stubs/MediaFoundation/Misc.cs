// Stand-in for the managed Media Foundation wrapper, written from its callers in src/BradeRo.
// MediaFoundation.Misc: the base class of the callers' Media Foundation classes, HRESULT
// checking, PROPVARIANT and small types that appear in signatures.

using System;
using System.Runtime.InteropServices;

namespace MediaFoundation.Misc
{
    /// <summary>
    /// Base class of the callers' Media Foundation classes: releasing objects and testing results.
    /// </summary>
    public class COMBase
    {
        /// <summary>
        /// Lets go of an object: the last release, as the callers use it. The stand-in's objects
        /// are managed; those that hold something end it here (a source reader its ffmpeg
        /// processes, an unfinished sink writer its file, a sample its buffers). A real COM object
        /// is released as such; null is ignored.
        /// </summary>
        public static void SafeRelease(object o)
        {
            if (o == null)
            {
                return;
            }
            if (o is IDisposable Disposable)
            {
                Disposable.Dispose();
            }
            else if (Marshal.IsComObject(o))
            {
                Marshal.ReleaseComObject(o);
            }
        }

        /// <summary>
        /// True for a success code (S_OK, S_FALSE …), false for a failure code.
        /// </summary>
        public static bool Succeeded(HResult hr)
        {
            return (int)hr >= 0;
        }
    }

    /// <summary>
    /// Turns failure codes into exceptions.
    /// </summary>
    public static class MFError
    {
        /// <summary>
        /// Throws a COMException carrying hr if hr is a failure code; success codes pass.
        /// </summary>
        public static void ThrowExceptionForHR(HResult hr)
        {
            if ((int)hr < 0)
            {
                throw new COMException("Media Foundation error 0x" + ((int)hr).ToString("X8"), (int)hr);
            }
        }
    }

    /// <summary>
    /// Read-only view of a PROPVARIANT: a variant type and its value.
    /// </summary>
    public class ConstPropVariant
    {
        /// <summary>
        /// Variant types. Only VT_CLSID is named; the stand-in also uses VT_EMPTY (0),
        /// VT_UNKNOWN (13), VT_UI4 (19), VT_I8 (20), VT_UI8 (21) and VT_LPWSTR (31) inside.
        /// </summary>
        public enum VariantType
        {
            Guid = 72,
        }

        internal const VariantType VtEmpty = 0;
        internal const VariantType VtUnknown = (VariantType)13;
        internal const VariantType VtUInt32 = (VariantType)19;
        internal const VariantType VtInt64 = (VariantType)20;
        internal const VariantType VtUInt64 = (VariantType)21;
        internal const VariantType VtString = (VariantType)31;

        private VariantType gType = VtEmpty;
        private object gValue;

        public VariantType GetVariantType()
        {
            return gType;
        }

        /// <summary>
        /// The value of a VT_CLSID variant; any other type throws InvalidCastException.
        /// </summary>
        public Guid GetGuid()
        {
            if (gType != VariantType.Guid)
            {
                throw new InvalidCastException("PropVariant is not VT_CLSID");
            }
            return (Guid)gValue;
        }

        /// <summary>
        /// The value of a VT_UI8 variant; any other type throws InvalidCastException.
        /// </summary>
        public ulong GetULong()
        {
            if (gType != VtUInt64)
            {
                throw new InvalidCastException("PropVariant is not VT_UI8");
            }
            return (ulong)gValue;
        }

        public void Dispose()
        {
            Set(VtEmpty, null);
        }

        /// <summary>
        /// Stores a value with its variant type (used by the stand-in's attribute stores).
        /// </summary>
        internal void Set(VariantType Type, object Value)
        {
            gType = Type;
            gValue = Value;
        }

        /// <summary>
        /// The stored value, boxed.
        /// </summary>
        internal object Value
        {
            get { return gValue; }
        }
    }

    /// <summary>
    /// Writable PROPVARIANT.
    /// </summary>
    public class PropVariant : ConstPropVariant
    {
        /// <summary>
        /// An empty variant (VT_EMPTY).
        /// </summary>
        public PropVariant()
        {
        }

        /// <summary>
        /// A VT_I8 variant, e.g. a position in 100-ns units.
        /// </summary>
        public PropVariant(long Value)
        {
            Set(VtInt64, Value);
        }

        /// <summary>
        /// Makes the variant empty again.
        /// </summary>
        public void Clear()
        {
            Set(VtEmpty, null);
        }
    }

    /// <summary>
    /// Rectangle in pixels.
    /// </summary>
    public class MFRect
    {
        public int left;
        public int top;
        public int right;
        public int bottom;
    }

    /// <summary>
    /// Boxed integer in signatures (callers pass null).
    /// </summary>
    public class MFInt
    {
    }

    /// <summary>
    /// Property store in signatures (callers pass null).
    /// </summary>
    public interface IPropertyStore
    {
    }
}
