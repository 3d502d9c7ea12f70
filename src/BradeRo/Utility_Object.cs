using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace BradeRo
{
    /// <summary>
    /// オブジェクト操作ユーティリティ
    /// </summary>
    public static class Utility_Object
    {
        /// <summary>
        /// シリアライズによるディープコピー ([NonSerialized] のフィールドは既定値のまま)
        /// </summary>
        public static T DeepClone<T>(T obj)
        {
            if (obj == null) { return default(T); }

            using (MemoryStream Stream = new MemoryStream())
            {
                BinaryFormatter Formatter = new BinaryFormatter();
                Formatter.Serialize(Stream, obj);
                Stream.Position = 0;
                return (T)Formatter.Deserialize(Stream);
            }
        }
    }
}
