using System.Collections.Generic;
using System.Linq;
using GameServer;
using Xunit;

public class ChatTests
{
    [Fact]
    public void PhraseAndTextShowAsBubblesOnTheSpeakersSeats()
    {
        using (var stand = new Stand(guestMode: false))
        {
            Client c = Client.Seated();
            c.Click("DeskTopView/tip/chat");
            c.WaitFor("phrase7", path: "ChatView");
            c.Click("ChatView/phrase7");
            Assert.DoesNotContain("ChatView", c.Show());
            // The player's own bubble comes back; the bot in seat 1 answers with the phrase.
            c.WaitFor("0 \"跟你打牌真个合适\"", 5, "Player0/sound");
            c.WaitFor("0 \"跟你打牌真个合适\"", 5, "Player3/sound");
            Assert.True(stand.Received(PackageType.kPlayAudioAction));

            c.Click("DeskTopView/tip/chat");
            c.WaitFor("send", path: "ChatView");
            c.Do("type ChatView/input 打快点");
            c.Click("ChatView/send");
            c.WaitFor("0 \"打快点\"", 5, "Player0/sound");
            Assert.True(stand.Received(PackageType.kTextChatAction));
            // The bubbles go after 3 s.
            c.WaitGone("sound", 5, "Player0");
            Assert.DoesNotContain("sound\n", c.Show("Player3"));
            Assert.Equal(0, c.Errors);
        }
    }

    [Fact]
    public void AVoiceMessageIsRecordedSentAndPlayedOnTheSeat()
    {
        using (var stand = new Stand(guestMode: false))
        {
            Client c = Client.Seated();
            c.Do("press DeskTopView/YataSoundLayerV");
            c.Wait(1.5);
            Assert.Contains("yayaTime \"1秒\"", c.Show("DeskTopView/YataSoundLayerV"));
            c.Do("release DeskTopView/YataSoundLayerV");
            // The clip comes back from the server and plays on the player's seat for its length.
            c.WaitFor("sound_audio", 5, "Player0");
            Assert.True(stand.Received(PackageType.kSoundChatAction));
            var uploads = (List<string>)c.Static("YunvaIM.YunVaImSDK", "Uploads");
            Assert.Equal(uploads, (List<string>)c.Static("YunvaIM.YunVaImSDK", "Played"));
            c.WaitGone("sound_audio", 5, "Player0");
            Assert.Equal(0, c.Errors);
        }
    }

    [Fact]
    public void ASeatsCardThrowsAPropOnceInTenSeconds()
    {
        using (var stand = new Stand(guestMode: false))
        {
            Client c = Client.Seated();
            Seat bot = stand.Server.Rooms.Values.Single().Seats[1];
            // The player's own card offers no prop.
            c.Click("Player0/icon_1");
            Assert.Contains("text \"不可用\"", c.Show("UserInfoMenuView"));
            // Ten seconds at the table first: the cool-down counts from the throw, not from the start.
            c.Wait(10);
            c.Click("Player3/icon_1");
            string card = c.Show("UserInfoMenuView");
            Assert.Contains("name \"" + bot.Name + "\"", card);
            Assert.Contains("ID: " + bot.Id, card);
            Assert.Contains("IP: 127.0.0.1", card);
            Assert.Contains("\n  sex1\n", card);
            Assert.Contains("text \"免费\"", card);
            c.Click("UserInfoMenuView/flower");
            // The flower flies from the player to seat 1, which answers with a face.
            c.WaitFor("biaoqing_flower(Clone)", 5, "DeskTopView/props");
            c.WaitFor("expression1(Clone)");
            Assert.DoesNotContain("UserInfoMenuView", c.Show());

            // Cooling down: the card offers no prop, and a click sends nothing.
            c.Click("Player3/icon_1");
            Assert.Contains("text \"不可用\"", c.Show("UserInfoMenuView"));
            c.Click("UserInfoMenuView/flower");
            c.WaitGone("biaoqing_flower(Clone)", 5, "DeskTopView/props");
            lock (stand.Server.Lock) Assert.Single(stand.Server.Received, r => r.Value == (int)PackageType.kUseItem);
            Assert.Equal(0, c.Errors);
        }
    }
}
