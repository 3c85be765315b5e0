namespace BattleLogic.Entities
{
    /// <summary>
    /// The view that shows an entity; the logic keeps it so that one army's view can find
    /// another's.
    /// </summary>
    public interface IEntityRenderer<T> where T : Entity
    {
    }
}
