// Stand-in for the managed Media Foundation wrapper, written from its callers in src/BradeRo.
// The attribute store behind IMFAttributes and IMFMediaType: GUID keys to GUID, UINT32, UINT64,
// string or object values.

using System;
using System.Collections.Generic;
using MediaFoundation.Misc;

namespace MediaFoundation
{
    /// <summary>
    /// GUID-keyed value store; also a media type. Thread-safe.
    /// </summary>
    internal class Attributes : IMFMediaType
    {
        private readonly Dictionary<Guid, object> gItems = new Dictionary<Guid, object>();

        //--------------------------------------------------------------------
        // IMFAttributes / IMFMediaType
        //--------------------------------------------------------------------
        public HResult SetGUID(Guid guidKey, Guid guidValue)
        {
            Put(guidKey, guidValue);
            return HR.S_OK;
        }

        public HResult SetUINT32(Guid guidKey, int unValue)
        {
            Put(guidKey, unchecked((uint)unValue));
            return HR.S_OK;
        }

        public HResult SetUINT32(Guid guidKey, uint unValue)
        {
            Put(guidKey, unValue);
            return HR.S_OK;
        }

        public HResult GetGUID(Guid guidKey, out Guid pguidValue)
        {
            HResult hr = Get(guidKey, out Guid Value);
            pguidValue = Value;
            return hr;
        }

        public HResult GetUINT32(Guid guidKey, out int punValue)
        {
            HResult hr = Get(guidKey, out uint Value);
            punValue = unchecked((int)Value);
            return hr;
        }

        public HResult GetItem(Guid guidKey, PropVariant pValue)
        {
            object Value;
            lock (gItems)
            {
                if (!gItems.TryGetValue(guidKey, out Value))
                {
                    return HR.MF_E_ATTRIBUTENOTFOUND;
                }
            }
            if (pValue == null)
            {
                return HR.E_POINTER;
            }
            switch (Value)
            {
                case Guid _:
                    pValue.Set(ConstPropVariant.VariantType.Guid, Value);
                    break;
                case uint _:
                    pValue.Set(ConstPropVariant.VtUInt32, Value);
                    break;
                case ulong _:
                    pValue.Set(ConstPropVariant.VtUInt64, Value);
                    break;
                case string _:
                    pValue.Set(ConstPropVariant.VtString, Value);
                    break;
                default:
                    pValue.Set(ConstPropVariant.VtUnknown, Value);
                    break;
            }
            return HR.S_OK;
        }

        public HResult CopyAllItems(IMFAttributes pDest)
        {
            if (!(pDest is Attributes Dest))
            {
                return HR.E_INVALIDARG;
            }
            if (ReferenceEquals(Dest, this))
            {
                return HR.S_OK;
            }
            KeyValuePair<Guid, object>[] Items;
            lock (gItems)
            {
                Items = new KeyValuePair<Guid, object>[gItems.Count];
                ((ICollection<KeyValuePair<Guid, object>>)gItems).CopyTo(Items, 0);
            }
            lock (Dest.gItems)
            {
                Dest.gItems.Clear();
                foreach (KeyValuePair<Guid, object> Item in Items)
                {
                    Dest.gItems[Item.Key] = Item.Value;
                }
            }
            return HR.S_OK;
        }

        //--------------------------------------------------------------------
        // Stand-in helpers
        //--------------------------------------------------------------------
        /// <summary>
        /// Stores a value (Guid, uint, ulong, string or an object) under Key.
        /// </summary>
        internal void Put(Guid Key, object Value)
        {
            lock (gItems)
            {
                gItems[Key] = Value;
            }
        }

        /// <summary>
        /// Reads the value under Key if it is a T: MF_E_ATTRIBUTENOTFOUND when missing,
        /// MF_E_INVALIDTYPE when of another type.
        /// </summary>
        internal HResult Get<T>(Guid Key, out T Value)
        {
            object Item;
            lock (gItems)
            {
                if (!gItems.TryGetValue(Key, out Item))
                {
                    Value = default(T);
                    return HR.MF_E_ATTRIBUTENOTFOUND;
                }
            }
            if (!(Item is T Typed))
            {
                Value = default(T);
                return HR.MF_E_INVALIDTYPE;
            }
            Value = Typed;
            return HR.S_OK;
        }

        /// <summary>
        /// The UINT32 under Key, or Default when missing or of another type.
        /// </summary>
        internal uint GetUInt32Or(Guid Key, uint Default)
        {
            return Get(Key, out uint Value) == HR.S_OK ? Value : Default;
        }

        /// <summary>
        /// The GUID under Key, or Guid.Empty.
        /// </summary>
        internal Guid GetGuidOr(Guid Key)
        {
            return Get(Key, out Guid Value) == HR.S_OK ? Value : Guid.Empty;
        }

        /// <summary>
        /// The two halves of the UINT64 under Key (width/height, numerator/denominator).
        /// </summary>
        internal HResult GetPair(Guid Key, out int High, out int Low)
        {
            HResult hr = Get(Key, out ulong Value);
            High = unchecked((int)(uint)(Value >> 32));
            Low = unchecked((int)(uint)Value);
            return hr;
        }

        /// <summary>
        /// Stores two UINT32 values packed into one UINT64, High in the upper half.
        /// </summary>
        internal void PutPair(Guid Key, int High, int Low)
        {
            Put(Key, ((ulong)unchecked((uint)High) << 32) | unchecked((uint)Low));
        }
    }
}
