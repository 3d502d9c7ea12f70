/*
 * Holds one device activator returned by enumeration and reads its friendly name and symbolic link
 * from it the first time each property is read, caching the strings in fields. Dispose releases
 * the activator and clears the cache. The finalizer path leaves the COM object untouched.
 */
using MediaFoundation;
using MediaFoundation.Misc;
using System;
using System.Runtime.InteropServices;

namespace BradeRo
{
    /// <summary>
    /// カメラデバイスを取得する
    /// </summary>
    public class MF_CameraDevice : COMBase, IDisposable
    {
        //============================================================================================
        //変数
        //============================================================================================
        private IMFActivate gActivator;
        /// <summary>
        /// Cached strings: null means not yet read or the last read failed, so a failed read is
        /// retried on the next access.
        /// </summary>
        private string gFriendlyName;
        private string gSymbolicName;

        //破棄フラグ
        private bool gDisposed = false;

        //============================================================================================
        //公開用関数
        //============================================================================================
        /// <summary>
        /// 変数の初期化
        /// </summary>
        public MF_CameraDevice()
        {
        }

        /// <summary>
        /// 変数の初期化
        /// </summary>
        /// <param name="Mon">モニターデバイスの設定</param>
        public MF_CameraDevice(IMFActivate Mon)
        {

            // The wrapper stores the activator without creating another reference and releases it
            // in Release.
            gActivator = Mon;

            gFriendlyName = null;

            gSymbolicName = null;

        }

        /// <summary>
        /// デストラクター
        /// </summary>
        /// <param name="Disposing">破棄</param>
        protected virtual void Dispose(bool Disposing)
        {

            // Only an explicit Dispose releases the activator; later calls do nothing.
            if (!gDisposed)
            {
                if (Disposing)
                {

                    Release();

                }

                gDisposed = true;

            }
        }

        /// <summary>
        /// デストラクター
        /// </summary>
        ~MF_CameraDevice()
        {

            Dispose(false);

        }

        /// <summary>
        /// デストラクター
        /// </summary>
        public void Dispose()
        {

            Dispose(true);

            GC.SuppressFinalize(this);

        }

        /// <summary>
        /// 解放
        /// </summary>
        private void Release()
        {
            if (gActivator != null)
            {

                // After this the Activator property returns null and both cached names are
                // cleared.
                Marshal.ReleaseComObject(gActivator);

                gActivator = null;

                gFriendlyName = null;

                gSymbolicName = null;

            }
        }
        //============================================================================================

        /// <summary>
        /// IMFActivate をインターフェイス
        /// </summary>
        public IMFActivate Activator
        {
            get
            {
                return gActivator;
            }
        }

        /// <summary>
        /// デバイス名を取得
        /// </summary>
        public string Name
        {
            get
            {
                int size;  

                // The activator is queried only while nothing is cached; a failed query resets the
                // field to null so that the next access queries again.
                if (gFriendlyName == null && gActivator.GetAllocatedString(MFAttributesClsid.MF_DEVSOURCE_ATTRIBUTE_FRIENDLY_NAME, out gFriendlyName, out size) != HResult.S_OK)
                {

                    gFriendlyName = null;

                }

                return gFriendlyName;
            }
        }

        /// <summary>
        /// 静的 URL シンボリック リンクを取得
        /// </summary>
        public string SymbolicName
        {
            get
            {
                int size;
                
                // Same caching as Name, applied to the device's symbolic link attribute.
                if (gSymbolicName == null && gActivator.GetAllocatedString(MFAttributesClsid.MF_DEVSOURCE_ATTRIBUTE_SOURCE_TYPE_VIDCAP_SYMBOLIC_LINK, out gSymbolicName, out size) != HResult.S_OK)
                {

                    gSymbolicName = null;

                }

                return gSymbolicName;
            }
        }
    }
}
