namespace GoogleMobileAds.Api
{
    using System;

    /// <summary>
    /// Defines event args for ad failed to load.
    /// </summary>
    public class AdFailedToLoadEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the message describing the failure.
        /// </summary>
        /// <value>The message to describe the Ad failed to load event.</value>
        public string Message { get; set; }
    }
}
