/*
 * Three states with implicit values: Normal 0, Able 1, Complete 2.
 */
namespace CustomAssets.Scripts.ModelView.Ui.Hero
{
    public enum TalentType
    {
        Normal,
        Able,
        Complete
    }
}
