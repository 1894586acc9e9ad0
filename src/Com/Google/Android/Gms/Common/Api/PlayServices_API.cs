namespace Com.Google.Android.Gms.Common.Api {
    // Metadata.xml XPath interface reference: path="/api/package[@name='com.google.android.gms.common.api']/interface[@name='Result']"
    public interface Result
    {
        
        /// <summary>
        /// Every Play Services result exposes its Status. That lets ResultCallback constrain R to
        /// Result and check success before reading data.
        /// </summary>
        global::Com.Google.Android.Gms.Common.Api.Status getStatus();
    }
    
    /// <summary>
    /// <para>Interface used for receiving notifications when the result of a call to a method returning a PendingResult is ready.</para>
    /// </summary>
    /// <java-name>
    /// com/google/android/gms/common/api/ResultCallback
    /// </java-name>
    public interface ResultCallback<R> where R : global::Com.Google.Android.Gms.Common.Api.Result
    {
        /// <java-name>
        /// onResult
        /// </java-name>
        void onResult(R result);
    }
}
