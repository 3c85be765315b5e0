using Com.Albetro.Cod.Protocol;
using Google.Protobuf;
using Xunit;

namespace Game.Tests
{
    public class ProtocolTests
    {
        [Fact]
        public void RequestWrappedInCmdWrapperRoundTrips()
        {
            var login = new ReqLogin { DeviceId = "device-1", Platform = ReqLogin.Types.PlatformType.GameCenter };
            var wrapper = new CmdWrapper { CmdType = CmdWrapper.Types.CmdType.ReqLogin, CmdData = login.ToByteString() };

            var parsed = CmdWrapper.Parser.ParseFrom(wrapper.ToByteArray());

            Assert.Equal(wrapper, parsed);
            Assert.Equal(login, ReqLogin.Parser.ParseFrom(parsed.CmdData));
        }
    }
}
