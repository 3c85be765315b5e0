using Com.Albetro.Cod.Protocol;

namespace Assets.CustomAssets.Scripts.Model.ClientSync.EventDatas
{
    /// <summary>
    /// The result codes that the local checks answer with.
    /// </summary>
    public static class ErrorCodeConst
    {
        public const CmdWrapper.Types.ResultCode Ok = CmdWrapper.Types.ResultCode.Success;
    }
}
