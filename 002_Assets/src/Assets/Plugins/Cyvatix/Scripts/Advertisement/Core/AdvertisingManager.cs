namespace Cyvatix.AdvertisingCore
{
    /// <summary>
    /// Shared settings for the ad services. At present this is only the response timeout.
    /// </summary>
    public static class AdvertisingManager
    {
        #region Constants

        /// <summary>
        /// Время ожидания ответа сервиса, секунды.
        /// </summary>
        public const int TIMEOUT = 10;

        #endregion
    }
}
