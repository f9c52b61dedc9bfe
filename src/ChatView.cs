/*
 * Wires the table chat panel once in Start; every button sends its message through the global net
 * handle and then hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Name: ChatView
/// Des:牌桌聊天界面: 常用语按钮发送 PlayAudio, 输入框和发送按钮发送 TextChat, 发送后界面隐藏
/// </summary>
public class ChatView : MonoBehaviour
{
    void Start()
    {
        // Quick phrases 1 to 9, the indices kRPlayAudio shows.
        for (int i = 1; i <= 9; i++)
        {
            // Copied each pass so every listener keeps its own phrase number; capturing i itself
            // would make all nine buttons send 10 after the loop.
            int iIndex = i;
            gameObject.transform.Find("phrase" + i).GetComponent<Button>().onClick.AddListener(() =>
            {
                Global.pGlobal.getNetOpt().PlayAudio(iIndex);
                gameObject.SetActive(false);
            });
        }
        InputField pInput = gameObject.transform.Find("input").GetComponent<InputField>();
        gameObject.transform.Find("send").GetComponent<Button>().onClick.AddListener(() =>
        {
            Global.pGlobal.getNetOpt().TextChat(pInput.text);
            pInput.text = string.Empty;
            gameObject.SetActive(false);
        });
    }
}
