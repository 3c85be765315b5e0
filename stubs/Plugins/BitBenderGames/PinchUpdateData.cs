// Stand-in for the Mobile Touch Camera asset's pinch data (BitBenderGames.PinchUpdateData).
namespace BitBenderGames
{
    public class PinchUpdateData
    {
    }
}
