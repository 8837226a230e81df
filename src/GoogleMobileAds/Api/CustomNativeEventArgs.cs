namespace GoogleMobileAds.Api
{
    using System;

    /// <summary>
    /// Defines event args for custom native.
    /// </summary>
    public class CustomNativeEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the native ad which raised the event.
        /// </summary>
        /// <value>The native ad which raised the event.</value>
        public CustomNativeTemplateAd nativeAd { get; set; }
    }
}
