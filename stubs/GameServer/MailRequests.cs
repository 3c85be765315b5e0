// Part of the game server stand-in: its answers for mail, tasks and commissions.
using System.Linq;
using Com.Albetro.Cod.Protocol;
using static Com.Albetro.Cod.Protocol.CmdWrapper.Types;

namespace GameServer
{
    public class MailRequests
    {
        private readonly Server _server;

        public MailRequests(Server server)
        {
            _server = server;
            _server.Follow((stream, request) => KeepMails(request));
        }

        // The player's mails keep what the client reads, marks (each mark notify flips the mark) and deletes.
        private void KeepMails(CmdWrapper request)
        {
            var mails = _server.Player.MailInfo;
            switch (request.CmdType)
            {
                case CmdType.NotifyReadMail:
                    var read = NotifyReadMail.Parser.ParseFrom(request.CmdData).MailIds;
                    foreach (var mail in mails.Where(m => read.Contains(m.Id)))
                    {
                        mail.IsRead = true;
                    }
                    break;
                case CmdType.NotifyMarkMail:
                    var marked = NotifyMarkMail.Parser.ParseFrom(request.CmdData).MailIds;
                    foreach (var mail in mails.Where(m => marked.Contains(m.Id)))
                    {
                        mail.IsMark = !mail.IsMark;
                    }
                    break;
                case CmdType.NotifyDeleteMail:
                    var deleted = NotifyDeleteMail.Parser.ParseFrom(request.CmdData).MailIds;
                    foreach (var mail in mails.Where(m => deleted.Contains(m.Id)).ToList())
                    {
                        mails.Remove(mail);
                    }
                    break;
            }
        }
    }
}
