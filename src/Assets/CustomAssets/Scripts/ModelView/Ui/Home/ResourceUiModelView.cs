/*
 * Holds the resource bar's current and maximum values for gold, oil and strength, plus two
 * currency balances, as plain integer properties. Only StrengthMax has a public setter; every
 * other value can be set only inside this class.
 */
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Model.Player;

namespace Assets.CustomAssets.Scripts.ModelView.Ui.Home
{
    public class ResourceUiModelView : WindowModelViewBase
    {

        #region Properties

        public int GoldValue { get; private set; }

        public int GoldMax { get; private set; }

        public int OilValue { get; private set; }

        public int OilMax { get; private set; }

        public int StrengthValue { get; private set; }

        public int StrengthMax { get; set; }

        public int GameCurrencyValue { get; private set; }

        public int RechargeCurrencyValue { get; private set; }

        #endregion

    }
}
