/*
 * Checks the protocol messages: a login request wrapped in a CmdWrapper survives serialization,
 * and every CmdType member that the game's sources name exists in the enum.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Com.Albetro.Cod.Protocol;
using Google.Protobuf;
using Start;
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

            // Parsing the wrapper's bytes back must give an equal message; CmdData still holds the
            // login's own bytes, so they are parsed on their own with ReqLogin's parser.
            var parsed = CmdWrapper.Parser.ParseFrom(wrapper.ToByteArray());

            Assert.Equal(wrapper, parsed);
            Assert.Equal(login, ReqLogin.Parser.ParseFrom(parsed.CmdData));
        }

        [Fact]
        public void CmdTypeHasEveryMemberTheCodeNames()
        {
            // The sources are searched from two directories above the path that
            // TableAssets.FindResources gives. Files under obj folders are skipped, and the regex
            // takes the name after each "CmdType." that starts with an uppercase letter.
            var src = Path.GetDirectoryName(Path.GetDirectoryName(TableAssets.FindResources(null)));
            var named = Directory.GetFiles(src, "*.cs", SearchOption.AllDirectories)
                .Where(file => !file.Contains(Path.DirectorySeparatorChar + "obj" + Path.DirectorySeparatorChar))
                .SelectMany(file => Regex.Matches(File.ReadAllText(file), @"CmdType\.([A-Z]\w+)").Select(m => m.Groups[1].Value))
                .Distinct();

            Assert.All(named, name => Assert.True(Enum.IsDefined(typeof(CmdWrapper.Types.CmdType), name), name));
        }
    }
}
