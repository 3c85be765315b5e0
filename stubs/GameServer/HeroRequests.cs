// Part of the game server stand-in: its answers for the heroes' list, details and troops.
using System.Linq;
using Com.Albetro.Cod.Protocol;
using static Com.Albetro.Cod.Protocol.CmdWrapper.Types;

namespace GameServer
{
    public class HeroRequests
    {
        private readonly Server _server;

        public HeroRequests(Server server)
        {
            _server = server;
            _server.Answer(CmdType.ReqArmsDeploy, request => ArmsDeploy(ReqArmsDeploy.Parser.ParseFrom(request.CmdData)));
            _server.Follow((stream, request) =>
            {
                if (request.CmdType == CmdType.ReqArmsDeploy)
                {
                    var hero = _server.Hero(ReqArmsDeploy.Parser.ParseFrom(request.CmdData).HeroId);
                    Server.Send(stream, CmdType.PushHerosMsg, new PushHerosMsg { Heros = { hero } });
                }
            });
        }

        /// <summary>
        /// The hero's soldiers go back to the idle army and it takes the asked number of the asked type.
        /// </summary>
        private ResArmsDeploy ArmsDeploy(ReqArmsDeploy request)
        {
            var hero = _server.Hero(request.HeroId);
            Army(hero.ArmsId).Count += hero.ArmsNum;
            Army(request.ArmyId).Count -= request.Num;
            hero.ArmsId = request.ArmyId;
            hero.ArmsNum = request.Num;
            return new ResArmsDeploy { Heros = hero, ArmsInfo = { _server.Player.ArmsInfo } };
        }

        private ArmyInfo Army(int armsId)
        {
            var army = _server.Player.ArmsInfo.FirstOrDefault(info => info.ArmsId == armsId);
            if (army == null)
            {
                army = new ArmyInfo { ArmsId = armsId };
                _server.Player.ArmsInfo.Add(army);
            }
            return army;
        }
    }
}
