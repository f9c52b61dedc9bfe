// Stand-in for the com.solrevan WeChat plug-in component (MsWeChat on the main camera): the share
// calls. No WeChat here: each share is recorded in MsWeChat.Shares and its result is reported
// through shareHandler on the frame loop (1 = shared; 2 = failed, when the image file is missing).
using System.Collections.Generic;
using System.IO;
using EngineHost;
using UnityEngine;

namespace com.solrevan
{
    public enum ShareKind { Image, Web, Text }

    /// <summary>One share the game asked for. Scene: 0 chat, 1 moments, 2 favourites.</summary>
    public class ShareRecord
    {
        public ShareKind Kind;
        public int Scene;
        public string Title = string.Empty;
        public string Text = string.Empty;
        public string Url = string.Empty;
        public string IconUrl = string.Empty;
        public string ImagePath = string.Empty;
        /// <summary>The status reported to shareHandler.</summary>
        public int Status;
    }

    public class MsWeChat : MonoBehaviour
    {
        public const int StatusShared = 1;
        public const int StatusFailed = 2;

        public delegate void EventHandler(int status);

        /// <summary>Every share asked for, in order, by any MsWeChat.</summary>
        public static readonly List<ShareRecord> Shares = new List<ShareRecord>();

        public EventHandler shareHandler;
        public bool IsRegistered { get; private set; }

        /// <summary>Registers the app with WeChat.</summary>
        public void Init() { IsRegistered = true; }

        public void ShareImage(int scene, string imagePath)
        {
            Share(new ShareRecord { Kind = ShareKind.Image, Scene = scene, ImagePath = imagePath ?? string.Empty },
                !string.IsNullOrEmpty(imagePath) && File.Exists(imagePath));
        }

        public void ShareWeb(int scene, string url, string title, string text, string iconUrl)
        {
            Share(new ShareRecord { Kind = ShareKind.Web, Scene = scene, Url = url ?? "", Title = title ?? "", Text = text ?? "", IconUrl = iconUrl ?? "" }, true);
        }

        public void ShareText(int scene, string title, string text)
        {
            Share(new ShareRecord { Kind = ShareKind.Text, Scene = scene, Title = title ?? "", Text = text ?? "" }, true);
        }

        private void Share(ShareRecord record, bool ok)
        {
            record.Status = ok ? StatusShared : StatusFailed;
            Shares.Add(record);
            Debug.Log("WeChat share " + record.Kind + " " + record.Title + record.Url + record.ImagePath + " -> " + record.Status);
            Loop.Post(() => { if (shareHandler != null) shareHandler(record.Status); });
        }
    }
}
