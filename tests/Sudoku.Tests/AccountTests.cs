/*
 * These tests drive the whole game through text commands: "type" puts text into a field, "click"
 * presses an object by its path, and "show" lists what is on screen. Each assert looks for one
 * listed line. Most tests run a Game against a server of their own (Run), reading the codes and
 * accounts it keeps through CodeFor and AccountOf. A few start a Game on a URL with no server
 * behind it, to see how the game answers when no server replies.
 */
using System;
using Xunit;

namespace Sudoku.Tests
{
    /// <summary>The account jobs: phone registration and login, password reset, codes, binding,
    /// logout, the login ask and the agreement pages, each from the player's start.</summary>
    public class AccountTests
    {
        /// <summary>
        /// Object paths as "show" lists them: a layer, the panel's clone name, then the child's
        /// path. Each prefix here ends in a slash so a child's name can be appended.
        /// </summary>
        const string Main = "Normal/Main_Panel(Clone)/";
        const string Login = "Normal/Login_Panel(Clone)/";
        const string Register = "Normal/Register_Panel(Clone)/";
        const string Find = "Normal/FindPassword_Panel(Clone)/";
        /// <summary>
        /// A prefix, not a full path: the tests append "0" to open the phone binding and "1" to
        /// start the WeChat sign-in.
        /// </summary>
        const string Binding = "PopUp/Binding_Panel(Clone)/WriteBG/AllBtn/AllBtn_";
        const string Invitation = Main + "Mine/Scroll View/Viewport/Content/InvitationLayout/";
        /// <summary>
        /// A message shown to the player appears in "show" as this prefix followed by the message
        /// in quotes.
        /// </summary>
        const string Tip = "Error_Tips/Text Text ";
        const string Phone = "13800138000";

        /// <summary>A game on a server of the test's own, so that the test reads the codes it sends.</summary>
        sealed class Run : IDisposable
        {
            /// <summary>
            /// Started on the URL that Game.NoServer gives, so the game talks to this server and a
            /// test can ask it for the codes it sent and the accounts it holds.
            /// </summary>
            public readonly GameServer.Server Server;
            public readonly Game Game;

            /// <summary>
            /// The server starts before the Game is made. A Game made on that URL with no server
            /// running asks again with the network tip at once, as the second half of
            /// ExpiredLoginAsksAgainAndLogsInAnew shows.
            /// </summary>
            public Run()
            {
                string url = Game.NoServer();
                Server = Game.StartServer(url);
                Game = new Game(url);
            }

            /// <summary>
            /// Runs each command in order, drops what they print and returns the lines of one
            /// "show" after the last of them. The result is the screen after all the commands, so a
            /// test that needs a command's own output, such as a log line, calls Game.Run itself.
            /// </summary>
            public System.Collections.Generic.List<string> Do(params string[] commands)
            {
                foreach (string c in commands) Game.Run(c);
                return Game.Run("show");
            }

            /// <summary>From the home screen (the first start's guest login) back to the login screen.</summary>
            public void LogOut() { Do("click " + Main + "ToMyBtn", "click Normal/My_Panel(Clone)/LogOutBtn"); }

            /// <summary>Fills in a phone, code and password form (RegisterUI, FindPasswordUI) and sends it.</summary>
            public System.Collections.Generic.List<string> Send(string form, string phone, string password)
            {
                Do("type " + form + "Account " + phone, "click " + form + "GetCodeBtn");
                return Do("type " + form + "AuthCode " + Server.CodeFor(phone), "type " + form + "Password " + password,
                    "type " + form + "RePassword " + password, "click " + form + "RegBtn");
            }

            public System.Collections.Generic.List<string> LogIn(string phone, string password)
            {
                return Do("type " + Login + "Account " + phone, "type " + Login + "Password " + password, "click " + Login + "LoginBtn");
            }

            /// <summary>
            /// The game is disposed before the server it talks to.
            /// </summary>
            public void Dispose()
            {
                Game.Dispose();
                Server.Dispose();
            }
        }

        /// <summary>
        /// The home screen is recognized by its Play tab showing as a toggle that is on.
        /// </summary>
        static bool Home(System.Collections.Generic.List<string> shown) { return shown.Contains(Main + "Bar/Bar/Play_Btn Toggle on"); }

        [Fact]
        public void RegisterWithPhoneCodeAndPasswordThenLogIn()
        {
            using (Run run = new Run())
            {
                run.LogOut();
                run.Do("click " + Login + "RegisterBtn");
                Assert.True(Home(run.Send(Register, Phone, "secret1")));
                // The server keys accounts as "phone:" plus the number.
                Assert.Equal("phone", run.Server.AccountOf("phone:" + Phone).LoginType);
                run.LogOut();
                // Every login in these tests clicks the login screen's Toggle before sending the
                // form.
                run.Do("click " + Login + "Toggle");
                Assert.True(Home(run.LogIn(Phone, "secret1")));
                Game.NoExceptions(run.Game);
            }
        }

        /// <summary>The code's own checks catch an empty or malformed number; the server refuses a
        /// wrong code, a number registered twice and a wrong password, each with its tip.</summary>
        [Fact]
        public void BadPhoneWrongCodeAndWrongPasswordAreRefused()
        {
            using (Run run = new Run())
            {
                run.LogOut();
                run.Do("click " + Login + "RegisterBtn");
                // With the number empty, the code request is refused before any number is checked.
                Assert.Contains(Tip + "\"手机号码不能为空\"", run.Do("click " + Register + "GetCodeBtn"));
                // 12345678901 is refused as malformed, and the next assert shows that no code was
                // issued for it.
                Assert.Contains(Tip + "\"手机号码格式不正确\"", run.Do("type " + Register + "Account 12345678901", "click " + Register + "GetCodeBtn"));
                Assert.Null(run.Server.CodeFor("12345678901"));
                run.Do("type " + Register + "Account " + Phone, "click " + Register + "GetCodeBtn");
                // Putting "1" in front of the real code makes it one digit longer, so it can never
                // match. Nothing is registered, as the next assert checks.
                var shown = run.Do("type " + Register + "AuthCode 1" + run.Server.CodeFor(Phone), "type " + Register + "Password secret1",
                    "type " + Register + "RePassword secret1", "click " + Register + "RegBtn");
                Assert.Contains(Tip + "\"验证码错误\"", shown);
                Assert.Null(run.Server.AccountOf("phone:" + Phone));
                // Only the code is typed again; both password fields still hold secret1 from the
                // refused attempt.
                run.Do("type " + Register + "AuthCode " + run.Server.CodeFor(Phone), "click " + Register + "RegBtn");
                run.LogOut();
                run.Do("click " + Login + "RegisterBtn");
                // The code 123456 was never issued for this attempt, yet the tip asserted is the
                // one for a number already registered.
                Assert.Contains(Tip + "\"该手机号已注册\"", run.Do("type " + Register + "Account " + Phone, "type " + Register + "AuthCode 123456",
                    "type " + Register + "Password secret2", "type " + Register + "RePassword secret2", "click " + Register + "RegBtn"));
                // RetBtn leads back to the login screen. The login then uses secret2, which was
                // never set, so it is refused and the home screen does not come back.
                run.Do("click " + Register + "RetBtn", "click " + Login + "Toggle");
                shown = run.LogIn(Phone, "secret2");
                Assert.Contains(Tip + "\"账号或密码错误\"", shown);
                Assert.False(Home(shown));
            }
        }

        [Fact]
        public void ResetThePasswordThenLogInWithTheNewOne()
        {
            using (Run run = new Run())
            {
                run.LogOut();
                run.Do("click " + Login + "RegisterBtn");
                run.Send(Register, Phone, "secret1");
                run.LogOut();
                run.Do("click " + Login + "FinPasBtn");
                // The reset form is sent through Send as well, and on success it lands on the home
                // screen.
                Assert.True(Home(run.Send(Find, Phone, "secret2")));
                run.LogOut();
                run.Do("click " + Login + "Toggle");
                // After the reset the old password is refused and only the new one logs in.
                Assert.Contains(Tip + "\"账号或密码错误\"", run.LogIn(Phone, "secret1"));
                Assert.True(Home(run.LogIn(Phone, "secret2")));
            }
        }

        /// <summary>The code screen of the home screen takes a redemption code once.</summary>
        [Fact]
        public void RedemptionCodeGivesDiamondsOnce()
        {
            using (Run run = new Run())
            {
                // The redemption form reuses the child names NickName and SaveNameBtn for the code
                // field and its send button.
                const string Code = "Normal/InvitationCode_Panel(Clone)/";
                run.Do("click " + Main + "Bar/Bar/My_Btn", "click " + Invitation + "inputBtn");
                Assert.Contains(Tip + "\"兑换成功，钻石+50\"", run.Do("type " + Code + "NickName SUDOKU2024", "click " + Code + "SaveNameBtn"));
                // The same code a second time is refused with the can't-reuse tip.
                Assert.Contains(Tip + "\"活动码无法重复使用，请重新输入\"", run.Do("type " + Code + "NickName SUDOKU2024", "click " + Code + "SaveNameBtn"));
                // The money shows 70 after a single +50, so the balance stood at 20 before and the
                // refused second attempt added nothing.
                Assert.Contains(Main + "Mine/MyLayout/Panel/MineLayout/Text/Money Text \"70\"", run.Do("click " + Code + "RetBtn"));
            }
        }

        /// <summary>A guest binds a phone number through BindingUI and RegisterUI (the guest's account
        /// takes the number), then logs in with it.</summary>
        [Fact]
        public void BindTheGuestToAPhoneNumber()
        {
            using (Run run = new Run())
            {
                // Binding button "0" leads to RegisterUI, which is then filled in by Send like a
                // registration.
                run.Do("click " + Main + "Bar/Bar/My_Btn", "click " + Invitation + "BangDingButton", "click " + Binding + "0");
                var shown = run.Send(Register, Phone, "secret1");
                Assert.Contains(Tip + "\"绑定成功\"", shown);
                Assert.Contains(Invitation + "BangDingButton/BangDingButton_0 Text \"已绑定手机账号\"", shown);
                Assert.Contains(Tip + "\"账号已绑定\"", run.Do("click " + Invitation + "BangDingButton"));
                // The phone account also holds an identity starting "yk:", the guest's own, so the
                // guest's account took the number and no new account was made.
                Assert.Contains(run.Server.AccountOf("phone:" + Phone).Identities, i => i.StartsWith("yk:"));
                run.LogOut();
                run.Do("click " + Login + "Toggle");
                Assert.True(Home(run.LogIn(Phone, "secret1")));
            }
        }

        /// <summary>WeChat sign-in answers with the identity of SUDOKU_SIGNIN_IDENTITY; without one it
        /// is cancelled and the guest stays unbound.</summary>
        [Fact]
        public void BindTheGuestToWeChat()
        {
            using (Run run = new Run())
            {
                run.Do("click " + Main + "Bar/Bar/My_Btn", "click " + Invitation + "BangDingButton");
                // Without the setting, the WeChat sign-in ends with the cancel tip.
                Assert.Contains(Tip + "\"取消登录\"", run.Do("click " + Binding + "1"));
                // Game.With sets the setting only while the lambda runs. The value holds three
                // comma-separated parts, and the server keys the account by the first part after
                // "wx:".
                Game.With("SUDOKU_SIGNIN_IDENTITY", "wx-openid,wx-token,微信玩家", () =>
                {
                    var shown = run.Do("click " + Binding + "1");
                    Assert.Contains(Invitation + "BangDingButton/BangDingButton_0 Text \"已绑定微信账号\"", shown);
                    // After a successful binding the binding popup has closed.
                    Assert.DoesNotContain(shown, l => l.StartsWith("PopUp/Binding_Panel"));
                    Assert.NotNull(run.Server.AccountOf("wx:wx-openid"));
                });
            }
        }

        /// <summary>Logging out (MyUI) forgets the stored login and the login screen comes back.</summary>
        [Fact]
        public void LogOutReturnsToTheLoginScreen()
        {
            using (Run run = new Run())
            {
                run.LogOut();
                var shown = run.Game.Run("show");
                Assert.Contains(Login + "LoginBtn Button", shown);
                Assert.DoesNotContain(shown, l => l.StartsWith(Main));
                // Besides the screen, the whole output of the run is checked to hold no error or
                // exception lines.
                Assert.DoesNotContain(run.Game.Output, l => l.StartsWith("error:") || l.StartsWith("exception:"));
            }
        }

        /// <summary>An expired login asks again (LoginAskUI); its button logs in anew from the stored
        /// credentials, and the next requests go through. No answer from the server asks too.</summary>
        [Fact]
        public void ExpiredLoginAsksAgainAndLogsInAnew()
        {
            using (Run run = new Run())
            {
                const string Ask = "PopUp/LoginAsk_Panel(Clone)/WriteBG/";
                // Logins are expired before any request, so the first request that reaches the
                // server, opening the Mine tab, raises the ask.
                run.Server.ExpireLogins();
                var shown = run.Do("click " + Main + "Bar/Bar/My_Btn");
                Assert.Contains(Ask + "Tips Text \"用户失效，请重新登录\"", shown);
                shown = run.Do("click " + Ask + "buttonArr/Sure");
                Assert.Contains(Tip + "\"重新登录成功\"", shown);
                Assert.DoesNotContain(shown, l => l.StartsWith("PopUp/LoginAsk_Panel"));
                // A second request, to the Goals tab, goes through without asking again.
                shown = run.Do("click " + Main + "Bar/Bar/Goals_Btn");
                Assert.Contains(Main + "Titel/Name Text \"目标\"", shown);
                Assert.DoesNotContain(shown, l => l.StartsWith("PopUp/LoginAsk_Panel"));
            }
            // A Game on the NoServer URL with no server started: its very first screen is the ask
            // with the network tip.
            using (Game game = new Game(Game.NoServer()))
            {
                Assert.Contains("PopUp/LoginAsk_Panel(Clone)/WriteBG/Tips Text \"网络异常，请检查您的网络\"", game.Run("show"));
            }
        }

        /// <summary>The agreement links show their pages in the web view, which records the address.</summary>
        [Fact]
        public void AgreementLinksShowTheirPages()
        {
            using (Game game = new Game(Game.NoServer()))
            {
                // Without a server the game starts on the ask. Its Sure button is clicked to reach
                // the login screen, and the link clicks then run through Game.Run directly so that
                // the web view's log line is in the returned output.
                game.Run("click PopUp/LoginAsk_Panel(Clone)/WriteBG/buttonArr/Sure");
                var said = game.Run("click " + Login + "Text1");
                Assert.Contains("log: UniWebView shows https://www.studio.example/static/pc/serviceClause.html", said);
                Assert.Contains("Normal/Privacy_Panel(Clone)/Titel/Name Text \"服务条款\"", game.Run("show"));
                game.Run("click Normal/Privacy_Panel(Clone)/Titel/return_Button");
                Assert.Contains("log: UniWebView shows https://www.studio.example/static/pc/privacy.html", game.Run("click " + Login + "Text2"));
                Assert.Contains("Normal/Privacy_Panel(Clone)/Titel/Name Text \"隐私政策\"", game.Run("show"));
            }
        }
    }
}
