namespace Com.Google.Android.Gms.Common.Api {

    /**
     * <summary>
     * Result that an API call has finished, it might have succeeded or failed.
     * </summary>
     */
    public interface Result {

        /**
         * <summary>
         * Returns the operation status for the request.
         * </summary>
         * <returns>The status for the operation.</returns>
         */
        Google.Android.Gms.Common.Api.Status getStatus();
    }
}
