/*
 * Operation result that also carries the alias of the ad placement the load, show or banner call
 * concerned.
 */
namespace Cyvatix.AdvertisingCore
{
    /// <summary>
    /// Результат операции с рекламой по псевдониму.
    /// </summary>
    public class ActionResultEventArgs : ResultEventArgs
    {
        #region Constructors

        public ActionResultEventArgs(bool success, string alias, string message) : base(success, message)
        {
            Alias = alias;
        }

        #endregion

        #region Properties

        public string Alias { get; }

        #endregion
    }
}
