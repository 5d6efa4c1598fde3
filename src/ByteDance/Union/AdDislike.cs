/*
 * Wraps an Android ad object and forwards each public method to one Java method, invoked by name
 * on it through AndroidJavaObject.Call.
 */
using UnityEngine;

namespace ByteDance.Union
{
    /// <summary>
    ///     广告反馈
    /// </summary>
    public sealed class AdDislike
    {
        private readonly AndroidJavaObject ad;
        
        internal AdDislike(AndroidJavaObject ad)
        {
            this.ad = ad;
        }

        /// <summary>
        ///     显示反馈弹窗
        /// </summary>
        public void ShowDislikeDialog()
        {
            ad.Call("showDislikeDialog");
        }
        
        /// <summary>
        ///     注册反馈弹窗回调
        /// </summary>
        /// <param name="listener">反馈回调</param>
        public void SetDislikeInteractionCallback(IDislikeInteractionListener listener)
        {
            // The listener is wrapped before crossing to Java, and the wrapper is what the Java
            // side receives.
            DislikeInteractionCallback callback = new DislikeInteractionCallback(listener);
            ad.Call("setDislikeInteractionCallback", callback);
        }
    }
}
