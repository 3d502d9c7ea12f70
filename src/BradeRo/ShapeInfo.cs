/*
 * Small classes that record which part of a shape is selected or connected. ShapeIndex holds five
 * integer indices, where -1 means unset, and compares by value across all five. ShapeInfo wraps
 * one ShapeIndex with a selection mode, a position and an optional point, and ShapeConnectInfo
 * pairs two ShapeInfo objects with an index on the other side. Each class resets through Clear and
 * duplicates through Clone. ShapeIndex and ShapeInfo can also copy field by field into an existing
 * object.
 */
using System;
using System.Drawing.Drawing2D;
using System.Linq;


namespace BradeRo
{
    [Serializable()]
    public class ShapeIndex : IClone<ShapeIndex>
    {
        /// <summary>
        /// -1 is the unset marker for all five fields, and Clear restores it.
        /// </summary>
        public int Id = -1;           // 도형아이디
        public int Tip = -1;          // 도형 인덱스
        public int Element = -1;      // 도형 요소 인덱스
        public int Data = -1;         // Tip | Element의 데이타
        public int Mark = -1;         // 마킹된 도형 인덱스

        // 생성/해제
        public ShapeIndex()
        {
        }

        // 복사
        public ShapeIndex Clone()
        {
            return Utility_Object.DeepClone<ShapeIndex>(this);
        }

        // 초기화
        public void Clear()
        {
            Id = -1;
            Tip = -1;
            Element = -1;
            Data = -1;
            Mark = -1;
        }

        /// <summary>
        /// Like Clear, but leaves Id as it is.
        /// </summary>
        public void ClearIndex()
        {
            Tip = -1;
            Element = -1;
            Data = -1;
            Mark = -1;
        }

        // 복사
        public static bool Copy(ShapeIndex Src, ShapeIndex Dest)
        {
            // Both arguments must be non-null. The result is always true, and Dest stays the same
            // object, so anything holding it sees the new values.
            Dest.Id = Src.Id;
            Dest.Tip = Src.Tip;
            Dest.Element = Src.Element;
            Dest.Data = Src.Data;
            Dest.Mark = Src.Mark;
            return true;
        }

        // 같다?
        public static bool operator ==(ShapeIndex Obj1, ShapeIndex Obj2)
        {
            return CheckSame(Obj1, Obj2);
        }

        // 다르다?
        public static bool operator !=(ShapeIndex Obj1, ShapeIndex Obj2)
        {
            return !CheckSame(Obj1, Obj2);
        }

        // 같다?
        public override bool Equals(Object Obj)
        {
            // 항상 다른 Equals() 만큼 먼저 null 에 대한 검사와
            // 형식을 검사 결과 값을 반환 하십시오. 
            if (Obj == null || GetType() != Obj.GetType())
                return false;

            return CheckSame(this, (ShapeIndex)Obj);
        }

        public override int GetHashCode()
        {
            // An Int32 hashes to its own value, so this is the XOR of the five fields; an
            // all-unset index gives -1 ^ -1 ^ -1 ^ -1 ^ -1 = -1. The fields are public and
            // mutable, so changing one while the object is a dictionary key or set member changes
            // its hash.
            return Id.GetHashCode() ^ Tip.GetHashCode() ^ Element.GetHashCode() ^ Data.GetHashCode() ^ Mark.GetHashCode();
        }

        public static bool CheckSame(ShapeIndex Obj1, ShapeIndex Obj2)
        {
            // ReferenceEquals avoids the overloaded == operator, which calls back into this method
            // and would recurse. Two nulls are equal; exactly one null is unequal.
            if (ReferenceEquals(Obj1, null) && ReferenceEquals(Obj2, null))
                return true;
            if (!ReferenceEquals(Obj1, null) && !ReferenceEquals(Obj2, null))
            {
                if (Obj1.Id != Obj2.Id) return false;
                if (Obj1.Tip != Obj2.Tip) return false;
                if (Obj1.Element != Obj2.Element) return false;
                if (Obj1.Data != Obj2.Data) return false;
                if (Obj1.Mark != Obj2.Mark) return false;
                return true;
            }
            return false;
        }
    }

    [Serializable()]
    public class ShapeInfo : IClone<ShapeInfo>
    {
        public ShapeIndex Index = new ShapeIndex();                      // 선택 인덱스
        public bool GroupFrame;                                          // 그룹틀 선택 여부
        public ShapeSelectMode SelectMode;                               // 도형  선택 모드
        public ShapePosition Position = ShapePosition.enNon;             // 선택된 위치
        public bool DataEnabled;                                         // 데이타 유효
        public DblPoint Data = new DblPoint();                           // 도형의 데이타

        // 생성/해제
        public ShapeInfo()
        {
        }

        // 복사
        public ShapeInfo Clone()
        {
            return Utility_Object.DeepClone<ShapeInfo>(this);
        }

        // 초기화
        public void Clear()
        {
            Index.Clear();
            GroupFrame = false;
            SelectMode = ShapeSelectMode.enNon;
            Position = ShapePosition.enNon;
            DataEnabled = false;
            // A new DblPoint is assigned instead of resetting the existing one.
            Data = new DblPoint();
        }

        // 복사
        public void Copy(ShapeInfo Src)
        {
            // Index is filled in place through ShapeIndex.Copy, so this object keeps its own
            // ShapeIndex. Src must not be null.
            ShapeIndex.Copy(Src.Index, Index);
            GroupFrame = Src.GroupFrame;
            SelectMode = Src.SelectMode;
            Position = Src.Position;
            DataEnabled = Src.DataEnabled;
            Data = Src.Data;
        }
    }

    [Serializable()]
    public class ShapeConnectInfo : IClone<ShapeConnectInfo> // 연결 선택 정보
    {
        public ShapeInfo MyInfo = new ShapeInfo();                // 선택 정보
        public ShapeInfo OtherInfo = new ShapeInfo();             // 대상 선택 정보
        public int OtherIndex = -1;                               // 대상 선분 인덱스

        // 생성/해제
        public ShapeConnectInfo()
        {
        }

        // 복사
        public ShapeConnectInfo Clone()
        {
            return Utility_Object.DeepClone<ShapeConnectInfo>(this);
        }

        // 초기화
        public void Clear()
        {
            // Clears the two nested infos in place, keeping the same objects.
            MyInfo.Clear();
            OtherInfo.Clear();
            OtherIndex = -1;
        }
    }
}
