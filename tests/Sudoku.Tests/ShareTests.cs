/*
 * Drives a running Game through text commands ("click", "wait", "show") and asserts on the lines
 * that "show" prints, each a UI node path followed by " Text \"...\"", " Button" or " Toggle on".
 * Game.With sets an environment variable around an action, which selects the platform, the share
 * answer, the device id or the picture the game's camera reads. The invitation test starts a local
 * server, so accounts, invite counts and card packs can be checked on the server side as well as
 * on screen. Color32Picture moves pictures between ZXing, which writes and reads QR codes with the
 * top row first, and Unity's bottom-row-first RGBA layout. Texture reads a shown texture out of
 * the game by reflection, and Save writes PNGs for the camera variable to point at.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Loader;
using System.Security.Cryptography;
using System.Text;
using Xunit;

namespace Sudoku.Tests
{
    /// <summary>
    /// The constants are prefixes of "show" lines, so an assertion joins a prefix, a node name and
    /// a suffix to match one whole line.
    /// </summary>
    public class ShareTests
    {
        const string Home = "Normal/Main_Panel(Clone)/";
        const string Invitation = Home + "Mine/Scroll View/Viewport/Content/InvitationLayout/";
        const string Friend = "Normal/ShareFriendPanel(Clone)/";
        const string Coupons = Friend + "Scroll View/Viewport/Content/";
        const string Share = "Normal/Share_Panel(Clone)/";
        const string Scan = "Normal/QRcodePanel(Clone)/";
        const string Board = "Normal/Answer_Panel(Clone)/";
        const string Cells = Board + "Sudoku_Checkerboard/Sudoku_Checkerboard_Down/Sudoku_Num/Sudoku_Num_";
        const string Results = "Normal/GameResults_Panel(Clone)/";
        const string Tip = "Error_Tips/Text Text ";
        /// <summary>
        /// The invitation QR code must decode to exactly this prefix followed by the inviter's
        /// invite code.
        /// </summary>
        const string Download = "https://sudoku.example/app/config/getDownloadPage?code=";

        /// <summary>Runs wait commands until a line of `show` passes the test (at most 20 s of game time).</summary>
        static List<string> WaitFor(Game game, Func<string, bool> test)
        {
            // The first "show" is tested before any wait, so a line that is already present costs
            // no game time.
            List<string> shown = game.Run("show");
            // The loop stops after 20 waits even if no line passes; the last dump is returned
            // anyway, and the caller's Assert then reports the missing line.
            for (int i = 0; i < 20 && !shown.Any(test); i++)
            {
                game.Run("wait 1");
                shown = game.Run("show");
            }
            return shown;
        }

        /// <summary>A finished level is shared: the share screen shows the answer card with the
        /// player and the time, and keeps its picture as a JPEG; its share buttons are for phones
        /// only (the desktop player's taps do nothing).</summary>
        [Fact]
        public void SharingAResultShowsItsCardAndKeepsItsPicture()
        {
            // The level's givens and its solution, which Fill uses to enter all 81 cells.
            var (info, answer) = Game.Puzzle("classic.json", "1");
            string streaming = Game.NewDir();
            // The game is created inside the action so that it starts with the streaming path set
            // to the new folder, where the screenshot is looked for later.
            Game.With("SUDOKU_STREAMING_PATH", streaming, () =>
            {
                using (Game game = new Game())
                {
                    // Single requires exactly one nickname line; only its quoted part is reused,
                    // when the card is checked.
                    string name = game.Run("show").Single(l => l.StartsWith(Home + "Mine/MyLayout/Panel/MineLayout/NickName Text "));
                    game.Run("click " + Home + "Game/Button_Layout/Answer_Btn");
                    game.Run("click Normal/Answer_Select_Panel(Clone)/Level_Page/Scroll View/Viewport/Content/Content_0");
                    game.Run("click Normal/Answer_Table_Panel(Clone)/Panel/Scroll View/Viewport/Content/Answer_Btn(Clone)");
                    game.Fill(Board, Cells, info, answer, 81);
                    string time = game.Run("show").Single(l => l.StartsWith(Results + "Production/Time/Date Text"));

                    game.Run("click " + Results + "Bar/Share");
                    game.Run("wait 2");
                    var card = game.Run("show");
                    // Substring from the first quote keeps the quoted value with its quotes; for
                    // example `...Date Text "01:23"` gives `"01:23"`, so the card must show the
                    // same text as the results screen.
                    Assert.Contains(Share + "AnswerShareBG/Time Text " + time.Substring(time.IndexOf('"')), card);
                    Assert.Contains(Share + "AnswerShareBG/PlayerName Text " + name.Substring(name.IndexOf('"')), card);
                    // A result card has no friend-invitation block; that block is checked on the
                    // invitation card further down.
                    Assert.DoesNotContain(card, l => l.StartsWith(Share + "ShareFriend/"));
                    byte[] jpg = File.ReadAllBytes(Path.Combine(streaming, "ScreenShot.jpg"));
                    // A whole JPEG starts with the SOI marker FF D8 and ends with the EOI marker
                    // FF D9, so checking both ends rejects an empty or cut-off file.
                    Assert.Equal(new byte[] { 0xff, 0xd8 }, jpg.Take(2));
                    Assert.Equal(new byte[] { 0xff, 0xd9 }, jpg.Skip(jpg.Length - 2));

                    var tapped = game.Run("click " + Share + "AllButton/weixin");
                    // This checks the click's own output, so any share tip printed in response to
                    // the tap would be caught here.
                    Assert.DoesNotContain(tapped, l => l.Contains("分享"));
                    game.Run("click " + Share + "Titel/return_Button");
                    Assert.DoesNotContain(game.Run("show"), l => l.StartsWith(Share));
                    Game.NoExceptions(game);
                }
            });
            // The folder is deleted only after the using block has disposed the game.
            Game.DeleteData(streaming);
        }

        /// <summary>On a phone (SUDOKU_PLATFORM Android) the share buttons go out through ShareSDK:
        /// CiLiFang's card answered fail says so and claims nothing; answered success its one-off
        /// reward's diamonds come.</summary>
        [Fact]
        public void OnAPhoneASuccessfulShareGivesItsReward()
        {
            Game.With("SUDOKU_PLATFORM", "Android", () =>
            {
                using (Game game = new Game())
                {
                    game.Run("click " + Home + "Game/BarButtonL/CLF_Btn");
                    game.Run("click Normal/CiLiFang_Panel(Clone)/AllView/Viewport/Content/Page0/Share/ShareBtn");
                    game.Run("wait 2");
                    // The share answer is set only for this one click; the success click that
                    // follows claims the reward.
                    Game.With("SUDOKU_SHARE_RESULT", "fail", () => game.Run("click " + Share + "AllButton/weixin"));
                    Assert.Contains(Tip + "\"分享失败\"", game.Run("show"));
                    Game.With("SUDOKU_SHARE_RESULT", "success", () => game.Run("click " + Share + "AllButton/weixin"));
                    // The expected amount comes from the server's rules, so the assertion follows
                    // any change to the reward value.
                    Assert.Contains(Tip + "\"领取成功获得" + GameServer.Server.HomeRules.OneOffReward + "钻石\"", game.Run("show"));
                    game.Run("click " + Share + "Titel/return_Button");
                    game.Run("click Normal/CiLiFang_Panel(Clone)/Titel/RetBtn");
                    game.Run("click " + Home + "Bar/Bar/My_Btn");
                    Assert.Contains(Home + "Mine/MyLayout/Panel/MineLayout/Text/Money Text \"30\"", game.Run("show"));
                }
            });
        }

        /// <summary>The invitation screen shows the invited count and the rewards; its QR code holds
        /// the download address with the player's invitation code, and the share card shows the
        /// code. A friend who scans that QR code is invited; back on the inviter's screen, the
        /// reward one friend makes ready is claimed.</summary>
        [Fact]
        public void AnInvitationQrCodeInvitesTheFriendWhoScansIt()
        {
            string url = Game.NoServer();
            // A unique temp path, so parallel runs don't share the QR picture; it is deleted once
            // the server is disposed.
            string picture = Path.Combine(Path.GetTempPath(), "sudoku-qr-" + Guid.NewGuid().ToString("N") + ".png");
            using (GameServer.Server server = Game.StartServer(url))
            {
                // Assigned inside the lambda and read after it, for the server-side checks on this
                // account.
                GameServer.Account inviter = null;
                // The same data folder and device id are reused below, so the second Game resumes
                // as the same inviter.
                string inviterData = Game.NewDir();
                Game.With("SUDOKU_DEVICE_ID", "share-inviter", () =>
                {
                    using (Game game = new Game(url, inviterData))
                    {
                        // The account is looked up by the key built from the device id set above.
                        inviter = server.AccountOf("yk:share-inviter");
                        game.Run("click " + Invitation + "friendBtn");
                        var screen = game.Run("show");
                        Assert.Contains(Friend + "friendNum Text \"0\"", screen);
                        Assert.Contains(Coupons + "Content_0/Content_0_2 Text \"20钻石券\"", screen);
                        Assert.Contains(Coupons + "Content_0/Content_0_3 Text \"邀请1人获得此奖励\"", screen);
                        // The tip may come with the click's output or with the next dump, so both
                        // are searched together.
                        Assert.Contains(Tip + "\"完成分享任务即可领取\"", game.Run("click " + Coupons + "Content_0/Content_0_1").Concat(game.Run("show")));

                        game.Run("click " + Friend + "SendButton");
                        game.Run("click " + Friend + "BG2/Kuang/QRBtn");
                        // The QR code is read from the texture the game shows, not from a file.
                        Color32Picture qr = Texture(game, "ShareFriendPanel(Clone)/BG2/QRKuang/RawImage");
                        Assert.Equal(Download + inviter.InviteCode, qr.Decode());
                        // Saved as a PNG so the friend's camera can be pointed at it below.
                        qr.Save(picture);

                        game.Run("click " + Friend + "BG2/Kuang/ShareBtn");
                        game.Run("wait 2");
                        Assert.Contains(Share + "ShareFriend/writeDown/YaoQing Text \"邀请码：" + inviter.InviteCode + "\"", game.Run("show"));
                    }
                });

                Game.With("SUDOKU_CAMERA_PICTURE", picture, () =>
                {
                    using (Game friend = new Game(url))
                    {
                        friend.Run("click " + Home + "Titel/Sao");
                        // The scan result arrives after some game time, so the dialog line is
                        // polled for.
                        var dialog = WaitFor(friend, l => l.StartsWith(Scan + "BG2/kuang/Info"));
                        Assert.Contains(Scan + "BG2/kuang/Info Text \"邀请成功，钻石+" + GameServer.Server.InviteReward + "\"", dialog);
                    }
                });
                // The server must record the invitation as well as the friend's screen showing it.
                Assert.Equal(1, server.InvitedCount(inviter));

                // The inviter's screen now counts the friend: the first reward goes to the card
                // pack, and the group reward asks for QQ (none here), then copies the group number.
                Game.With("SUDOKU_DEVICE_ID", "share-inviter", () =>
                {
                    using (Game game = new Game(url, inviterData))
                    {
                        game.Run("click " + Invitation + "friendBtn");
                        Assert.Contains(Friend + "friendNum Text \"1\"", game.Run("show"));
                        game.Run("click " + Coupons + "Content_0/Content_0_1");
                        Assert.Contains(Tip + "\"领取成功，请前往卡包页面使用已领取的卡券\"", game.Run("show"));
                        // Claiming the first reward puts exactly one card in the inviter's pack.
                        Assert.Single(server.CardPackOf(inviter));
                        game.Run("click " + Coupons + "Content_4/Content_4_1");
                        game.Run("click " + Friend + "BG3/WriteBG/Sure");
                        Assert.Contains(Tip + "\"请检查QQ是否已安装\"", game.Run("show"));
                        game.Run("click " + Friend + "BG3/WriteBG/Sure");
                        Assert.Contains(Tip + "\"群号已复制到粘贴板\"", game.Run("show"));
                    }
                });
                // Removed inside the server's using block, after both inviter games are disposed.
                Game.DeleteData(inviterData);
            }
            File.Delete(picture);
        }

        /// <summary>A picture with no code keeps the scan going; the fire-pig code unlocks its
        /// corner and closes the scan; a shared puzzle's code opens that puzzle on the board.</summary>
        [Fact]
        public void ScanningAPuzzleCodeOpensThePuzzle()
        {
            string blank = Path.Combine(Path.GetTempPath(), "sudoku-blank-" + Guid.NewGuid().ToString("N") + ".png");
            string pig = Path.Combine(Path.GetTempPath(), "sudoku-qr-" + Guid.NewGuid().ToString("N") + ".png");
            string puzzle = Path.Combine(Path.GetTempPath(), "sudoku-qr-" + Guid.NewGuid().ToString("N") + ".png");
            // Every byte is 255, an opaque white square with no code in it.
            Color32Picture.Blank(120, 120).Save(blank);
            Color32Picture.Of("{\"key\":\"RED_ZOO\"}").Save(pig);
            Color32Picture.Of("{\"libraryId\":\"1\"}").Save(puzzle);
            using (Game game = new Game())
            {
                Game.With("SUDOKU_CAMERA_PICTURE", blank, () =>
                {
                    game.Run("click " + Home + "Titel/Sao");
                    game.Run("wait 3");
                    var scanning = game.Run("show");
                    Assert.Contains(Scan + "Titel/return_Button Button", scanning);
                    // A picture with no code must show neither a result line nor the board, while
                    // the scan panel stays open.
                    Assert.DoesNotContain(scanning, l => l.StartsWith(Scan + "BG2/kuang/Info Text") || l.StartsWith(Board));
                    game.Run("click " + Scan + "Titel/return_Button");
                });
                Game.With("SUDOKU_CAMERA_PICTURE", pig, () =>
                {
                    game.Run("click " + Home + "Titel/Sao");
                    var unlocked = WaitFor(game, l => l.StartsWith(Tip + "\"火星猪专区已解锁！\""));
                    Assert.Contains(Tip + "\"火星猪专区已解锁！\"", unlocked);
                    // The unlock also closes the scan panel, so none of its lines remain.
                    Assert.DoesNotContain(unlocked, l => l.StartsWith(Scan));
                });
                Game.With("SUDOKU_CAMERA_PICTURE", puzzle, () =>
                {
                    game.Run("click " + Home + "Titel/Sao");
                    var board = WaitFor(game, l => l.StartsWith(Board));
                    Assert.Contains(Cells + "1/Sudoku_Num_1_0 Text \"3\"", board);
                    Assert.DoesNotContain(board, l => l.StartsWith(Cells + "0/"));
                });
            }
            File.Delete(blank);
            File.Delete(pig);
            File.Delete(puzzle);
        }

        /// <summary>The offer banner opens the external offer page in the web view with its address
        /// signed: md5 of the account, the device and the key with the timestamp.</summary>
        [Fact]
        public void TheOfferBannerOpensTheSignedOfferPage()
        {
            using (Game game = new Game())
            {
                // The first home-page node that shows as a button is taken as the banner, and its
                // " Button" suffix is cut off to get the path to click.
                string banner = game.Run("show").First(l => l.StartsWith(Home + "Game/HomepageView/") && l.EndsWith(" Button"));
                var opened = game.Run("click " + banner.Substring(0, banner.Length - " Button".Length));
                // The opened address is read from the line the web view logs, which must appear
                // exactly once.
                string line = game.Output.Single(l => l.Contains("UniWebView shows "));
                string address = line.Substring(line.IndexOf("https://"));
                Assert.StartsWith("https://gmall.m.qq.com/homepage?appid=YOUR_APP_ID&sign=", address);
                // The query is split on & and then on =; a value that contains '=' would be cut at
                // it, and ToDictionary throws if a key appears twice.
                Dictionary<string, string> q = address.Substring(address.IndexOf('?') + 1).Split('&').ToDictionary(p => p.Split('=')[0], p => p.Split('=')[1]);
                Assert.NotEqual("", q["account_id"]);
                Assert.NotEqual("", q["login_key"]);
                // The signed text is the account and device pairs joined by ';', then the key,
                // then the timestamp, with no separator between the last two.
                string signed = "account_id=" + q["account_id"] + ";device_id=" + q["device_id"] + ";YOUR_SIGN_KEY" + q["_timestamp"];
                // Both sides are lowercased, so the hash's hex case doesn't matter.
                Assert.Equal(Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(signed))).ToLowerInvariant(), q["sign"].ToLowerInvariant());
                game.Run("click Normal/Shanhu_Panel(Clone)/Titel/RetBtn");
                Assert.DoesNotContain(game.Run("show"), l => l.StartsWith("Normal/Shanhu_Panel(Clone)/"));
            }
        }

        /// <summary>The pixels of a texture shown by a RawImage of the running game, read through
        /// the engine stand-in the game was loaded with.</summary>
        static Color32Picture Texture(Game game, string path)
        {
            // The private "session" field is read by reflection to reach the objects the game was
            // loaded with.
            object session = typeof(Game).GetField("session", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game);
            // Types are taken from the session's own load context, because the same type names
            // loaded elsewhere would be different types.
            AssemblyLoadContext context = AssemblyLoadContext.GetLoadContext(session.GetType().Assembly);
            Assembly stubs = context.Assemblies.First(a => a.GetName().Name == "Stubs");
            Type gameObject = stubs.GetType("UnityEngine.GameObject");
            // Find is static, so it is invoked with a null target.
            object go = gameObject.GetMethod("Find").Invoke(null, new object[] { path });
            object raw = gameObject.GetMethod("GetComponent", new[] { typeof(Type) }).Invoke(go, new object[] { stubs.GetType("UnityEngine.UI.RawImage") });
            object texture = raw.GetType().GetProperty("texture").GetValue(raw);
            int width = (int)texture.GetType().GetProperty("width").GetValue(texture);
            int height = (int)texture.GetType().GetProperty("height").GetValue(texture);
            // The overload with no parameters is chosen explicitly, because a plain GetMethod
            // would be ambiguous if other overloads exist.
            Array pixels = (Array)texture.GetType().GetMethod("GetPixels32", Type.EmptyTypes).Invoke(texture, null);
            // Four bytes per pixel, so 200×200 gives 160000 bytes; the copy reads Color32 values
            // as consecutive R, G, B, A bytes.
            byte[] rgba = new byte[width * height * 4];
            // Pinning stops the collector from moving the array while Marshal.Copy reads from its
            // address.
            GCHandle pin = GCHandle.Alloc(pixels, GCHandleType.Pinned);
            try { Marshal.Copy(pin.AddrOfPinnedObject(), rgba, 0, rgba.Length); }
            finally { pin.Free(); }
            return new Color32Picture(width, height, rgba);
        }

        /// <summary>A picture as Unity lays it out: RGBA, the bottom row first.</summary>
        sealed class Color32Picture
        {
            readonly int width, height;
            readonly byte[] rgba;

            /// <summary>
            /// The bytes are stored as given: RGBA with the bottom row first, width × height × 4
            /// long.
            /// </summary>
            public Color32Picture(int width, int height, byte[] rgba)
            {
                this.width = width;
                this.height = height;
                this.rgba = rgba;
            }

            public static Color32Picture Blank(int width, int height)
            {
                return new Color32Picture(width, height, Enumerable.Repeat((byte)255, width * height * 4).ToArray());
            }

            /// <summary>A QR code of the text (ZXing's writer, rows top first, turned to Unity's order).</summary>
            public static Color32Picture Of(string text)
            {
                // A 200×200 QR code with a two-module quiet zone, so the game's scan has a margin
                // to find the code.
                ZXing.BarcodeWriterPixelData writer = new ZXing.BarcodeWriterPixelData
                {
                    Format = ZXing.BarcodeFormat.QR_CODE,
                    Options = new ZXing.QrCode.QrCodeEncodingOptions { Width = 200, Height = 200, Margin = 2 }
                };
                ZXing.Rendering.PixelData data = writer.Write(text);
                byte[] rgba = new byte[data.Width * data.Height * 4];
                for (int y = 0; y < data.Height; y++)
                    for (int x = 0; x < data.Width; x++)
                    {
                        // Rows are mirrored: with a height of 200, source row 0 goes to row 199,
                        // because ZXing writes the top row first and Unity stores the bottom row
                        // first.
                        int from = (y * data.Width + x) * 4, to = ((data.Height - 1 - y) * data.Width + x) * 4;
                        // The source bytes are taken as blue, green, red, so the first and third
                        // are swapped into R and B; alpha is set to 255.
                        rgba[to] = data.Pixels[from + 2];
                        rgba[to + 1] = data.Pixels[from + 1];
                        rgba[to + 2] = data.Pixels[from];
                        rgba[to + 3] = 255;
                    }
                return new Color32Picture(data.Width, data.Height, rgba);
            }

            /// <summary>The rows top first.</summary>
            byte[] TopDown()
            {
                // Undoes the row order of the layout, so both Decode and Save get the top row
                // first as ZXing and PNG expect.
                byte[] r = new byte[rgba.Length];
                for (int y = 0; y < height; y++)
                    Array.Copy(rgba, (height - 1 - y) * width * 4, r, y * width * 4, width * 4);
                return r;
            }

            /// <summary>The text of the QR code in the picture, or null.</summary>
            public string Decode()
            {
                // The top-down bytes are passed as RGBA32, matching the layout after the row flip.
                ZXing.RGBLuminanceSource source = new ZXing.RGBLuminanceSource(TopDown(), width, height, ZXing.RGBLuminanceSource.BitmapFormat.RGBA32);
                ZXing.Result result = new ZXing.MultiFormatReader().decode(new ZXing.BinaryBitmap(new ZXing.Common.HybridBinarizer(source)));
                // The reader returns null when no code is found, and that null is passed on to the
                // caller.
                return result == null ? null : result.Text;
            }

            /// <summary>Writes the picture as an RGBA PNG.</summary>
            public void Save(string path)
            {
                // Each PNG scanline starts with filter byte 0 (no filter), followed by width × 4
                // raw RGBA bytes.
                byte[] top = TopDown();
                MemoryStream raw = new MemoryStream();
                // leaveOpen keeps "raw" readable after the zlib stream is disposed, which flushes
                // the compressed data into it.
                using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Fastest, true))
                    for (int y = 0; y < height; y++)
                    {
                        z.WriteByte(0);
                        z.Write(top, y * width * 4, width * 4);
                    }
                MemoryStream png = new MemoryStream();
                // The fixed eight-byte PNG signature.
                png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
                byte[] header = new byte[13];
                BigEndian(header, 0, width);
                BigEndian(header, 4, height);
                // Bit depth 8 and colour type 6, which is RGBA; the header's last three bytes stay
                // 0, for default compression, adaptive filtering and no interlace.
                header[8] = 8;
                header[9] = 6;
                Chunk(png, "IHDR", header);
                Chunk(png, "IDAT", raw.ToArray());
                Chunk(png, "IEND", new byte[0]);
                File.WriteAllBytes(path, png.ToArray());
            }

            /// <summary>
            /// Writes v as four big-endian bytes, the byte order PNG requires; for example 200
            /// becomes 00 00 00 C8.
            /// </summary>
            static void BigEndian(byte[] b, int at, int v)
            {
                b[at] = (byte)(v >> 24);
                b[at + 1] = (byte)(v >> 16);
                b[at + 2] = (byte)(v >> 8);
                b[at + 3] = (byte)v;
            }

            /// <summary>
            /// Writes one PNG chunk: its length, its four-letter type, the data, and a CRC-32 over
            /// the type and data but not the length.
            /// </summary>
            static void Chunk(Stream s, string type, byte[] data)
            {
                byte[] head = new byte[8];
                BigEndian(head, 0, data.Length);
                Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
                s.Write(head);
                s.Write(data);
                // A bitwise CRC-32 with the reflected polynomial 0xEDB88320, starting from all
                // ones and inverted at the end, as PNG specifies.
                uint crc = 0xffffffff;
                foreach (byte b in head.Skip(4).Concat(data))
                {
                    crc ^= b;
                    for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xedb88320 ^ (crc >> 1) : crc >> 1;
                }
                crc ^= 0xffffffff;
                byte[] c = new byte[4];
                // The cast to int keeps all 32 bits, so BigEndian writes the CRC unchanged.
                BigEndian(c, 0, (int)crc);
                s.Write(c);
            }
        }
    }
}
