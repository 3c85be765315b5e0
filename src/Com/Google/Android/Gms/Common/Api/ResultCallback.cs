namespace Com.Google.Android.Gms.Common.Api {

    /**
     * <summary>
     * Interface that is notified when a <see cref="Result"/> is available.
     * </summary>
     */
    public interface ResultCallback<R> where R : Google.Android.Gms.Common.Api.Result {

        /**
         * <summary>
         * Called when the result is ready.
         * </summary>
         */
        void onResult(R arg_Result_1);
    }
}
