/*
 * Tests the message box that the managers prefab provides, and one login failure that raises it.
 * The constructor points player prefs at a fresh temp folder, routes LangUtil through the table
 * manager's value lookup, and instantiates the prefab. Dispose destroys the prefab and deletes the
 * folder if anything was written there.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model.Account;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Tip;
using Com.Albetro.Cod.Protocol;
using Google.Protobuf;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The first scene's message box, as its view file builds it among the managers.
    /// </summary>
    public class MessageBoxTests : WithTables
    {
        private const string Box = "Managers/MessageBox/BoxView";
        private readonly string _prefs = Path.Combine(Path.GetTempPath(), "messagebox-tests-" + Guid.NewGuid());
        private readonly GameObject _managers;

        public MessageBoxTests()
        {
            PlayerPrefs.Folder = _prefs;
            // Message texts resolve through the game tables, as they do in the game.
            LangUtil.GetValueFunc = GdsManager.Instance.GetValueFunc;
            _managers = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Ui/Managers"));
            // Instantiate appends "(Clone)" to the name, so the object is renamed for the Box path
            // to resolve.
            _managers.name = "Managers";
        }

        public override void Dispose()
        {
            UnityEngine.Object.DestroyImmediate(_managers);
            if (Directory.Exists(_prefs))
            {
                Directory.Delete(_prefs, true);
            }
            base.Dispose();
        }

        [Fact]
        public void ABoxAfterOneWithoutButtonsShowsItsConfirmWhichClosesIt()
        {
            var confirmed = false;
            MessageBoxManager.Show(new MessageBoxInfo { Contents = "first" });
            // A box given only contents has no confirm button.
            Assert.Null(GameObject.Find(Box + "/ConfirmButtonBox/ConfirmButton"));

            // The second box replaces the first. It shows its confirm text and no cancel button,
            // because no cancel is given.
            MessageBoxManager.Show(new MessageBoxInfo { Contents = "second", ConfirmText = "Yes", ConfirnAction = () => confirmed = true });
            Assert.Equal("Yes", GameObject.Find(Box + "/ConfirmButtonBox/ConfirmButton/Text").GetComponent<Text>().text);
            Assert.Null(GameObject.Find(Box + "/CancelButtonBox/CancelButton"));

            // Clicking confirm runs ConfirnAction and closes the box.
            Terminal.Execute("click " + Box + "/ConfirmButtonBox/ConfirmButton", TextWriter.Null);
            Assert.True(confirmed);
            Assert.Null(GameObject.Find(Box));
        }

        [Fact]
        public void ATicketServersFailingCodeStopsTheLoginWithItsMessage()
        {
            // A listener on loopback port 0 takes a free port from the system. It plays the ticket
            // server, and the login is pointed at it.
            var ticket = new TcpListener(IPAddress.Loopback, 0);
            ticket.Start();
            try
            {
                TicketServerLogin.ServerHost = IPAddress.Loopback.ToString();
                TicketServerLogin.ServerPort = ((IPEndPoint)ticket.LocalEndpoint).Port;
                NoObjSingleton<TicketServerLogin>.Instance.Connnect();
                var stream = ticket.AcceptTcpClient().GetStream();
                Assert.True(PlayerLoop.RunUntil(() => stream.DataAvailable, 5));
                // The login's request is read as a delimited CmdWrapper. The reply copies its type
                // and number, so the client matches it to the request, and carries result code 1.
                var request = CmdWrapper.Parser.ParseDelimitedFrom(stream);
                var refused = new ResGetLoginServerInfo { ResultCode = (ResGetLoginServerInfo.Types.ResultCode)1 };
                new CmdWrapper { CmdType = request.CmdType, CmdNumber = request.CmdNumber, CmdData = refused.ToByteString() }.WriteDelimitedTo(stream);

                Assert.True(PlayerLoop.RunUntil(() => GameObject.Find(Box) != null, 5));
                Assert.Equal("The server could not do that.", GameObject.Find(Box + "/Contents/MessageContentText").GetComponent<Text>().text);
            }
            finally
            {
                // The login flag and the connection are reset even when an assertion fails, so
                // later tests start disconnected.
                NoObjSingleton<PomeloClient>.Instance.TicketServerLogining = false;
                NoObjSingleton<PomeloClient>.Instance.Disconnect();
                ticket.Stop();
            }
        }
    }
}
