/*
 * Keeps the local player's hand as a sorted list of tile indices, updated from incoming game
 * events, and uses it to check the hand shown on screen and to choose a discard. HandleInitCards
 * must run first, because it creates the list. HandleCardIn holds the new tile apart in cardIn,
 * HandleCardOut either drops that tile or removes the discard and merges it in, and
 * HandleOptResult removes tiles spent on melds. Validate compares the visible card objects with
 * the list slot by slot, while CalculateOutCard reads the visible cards, adds cardIn when it is
 * missing and asks CardOutRobot for a discard.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OriginalCardDataHolder
{
    /// <summary>
    /// Orders tile indices ascending, which is the order Validate expects the visible cards to
    /// follow.
    /// </summary>
    private class CardIndexComparer : IComparer<int>
    {
        public int Compare(int a, int b)
        {
            if (a < b) return -1;
            else if (a > b) return 1;
            else return 0;
        }
    }

    private static OriginalCardDataHolder instance;
    private List<int> cards;
    /// <summary>
    /// Index of the tile drawn this turn, kept outside cards until the next discard; -1 means no
    /// drawn tile is held.
    /// </summary>
    private int cardIn = -1;

    private OriginalCardDataHolder()
    {
    }

    /// <summary>
    /// Created on first access and shared from then on.
    /// </summary>
    public static OriginalCardDataHolder Instance
    {
        get
        {
            if(instance == null)
            {
                instance = new OriginalCardDataHolder();
            }
            return instance;
        }
    }

    /// <summary>
    /// Replaces the whole hand with the given indices, sorted; a null list leaves every field as it
    /// was, including cardIn.
    /// </summary>
    internal void HandleInitCards(ArrayList vec)
    {
        if (vec != null)
        {
            cards = new List<int>();
            foreach (object card in vec)
            {
                cards.Add((int)card);
            }
            cards.Sort(new CardIndexComparer());
        }
    }

    internal void HandleCardIn(int iPlayer, int iCurCardIndex)
    {
        // A draw for another player is logged as an error but is still recorded.
        if(!PlayerIsSelf(iPlayer))
        {
            Debug.LogErrorFormat("CardIn = {0}, not for me!!!", iPlayer);
        }
        cardIn = iCurCardIndex;
    }

    internal void HandleCardOut(int iPlayer, int iCurCardOutIndex)
    {
        if (PlayerIsSelf(iPlayer))
        {
            if(cards == null)
            {
                Debug.LogWarningFormat(" @Card@ Missing CardOut {0} {1}", iPlayer, iCurCardOutIndex);
                return;
            }
            // Discarding the tile just drawn leaves the sorted hand unchanged.
            if(cardIn == iCurCardOutIndex)
            {
                cardIn = -1;
                return;
            }

            if (!cards.Remove(iCurCardOutIndex))
            {
                Debug.LogErrorFormat(" @Remove@ {0} Fail!!!", iCurCardOutIndex);
            }

            // Otherwise the drawn tile takes the discard's place and the list is sorted again; for
            // example, hand 3, 8, 12 with cardIn 5 and discard 8 becomes 3, 5, 12.
            if (cardIn != -1)
            {
                cards.Add(cardIn);
                cards.Sort(new CardIndexComparer());
                cardIn = -1;
            }
        }
    }

    /// <summary>
    /// Removes each index spent by the local player; List.Remove returns false rather than throwing
    /// for an index not in the hand, so those are skipped silently.
    /// </summary>
    internal void HandleOptResult(int iPlayer, ArrayList vec)
    {
        if (vec != null && PlayerIsSelf(iPlayer))
        {
            if (cards == null)
            {
                Debug.LogWarningFormat(" @Card@ Missing Opt {0} {1}", iPlayer, vec.Count);
                return;
            }
            foreach(object cardIndex in vec)
            {
                cards.Remove((int)cardIndex);
            }
        }
    }

    private bool PlayerIsSelf(int iPlayer)
    {
        return GlobalVariable.m_iPlayer == iPlayer;
    }

    /// <summary>
    /// Needs a non-null hand list, since cards.Count is read without a check. A count mismatch
    /// stops the comparison at once. Otherwise each visible card's image (child 0) and index text
    /// (child 2) are compared by position with the sorted list and overwritten from it when they
    /// differ.
    /// </summary>
    internal void Validate(Player p)
    {
        GameObject playerCards = p.cards;
        Text debugText = null;
        List<GameObject> showCards = GetAllShowCards(playerCards);
        CardOutMgr cardOutMgr = p.m_pCardOutMgr;

        int count = showCards.Count;
        if (count != cards.Count)
        {
            Debug.LogErrorFormat("Count error {0} != {1}", count, cards.Count);
            if(debugText != null)
            {
                debugText.text = string.Format("Count error {0} != {1}", count, cards.Count);
            }
            return;
        }
        GameObject aCard = null;
        for (int i = 0; i < count; i++)
        {
            aCard = showCards[i];
            Text theTextComponents = aCard.transform.GetChild(2).gameObject.GetComponent<Text>();
            Image theImageComponents = aCard.transform.GetChild(0).gameObject.GetComponent<Image>();
            Sprite sprite = cardOutMgr.GetSprite(cards[i]);
            if (!sprite.name.Equals(theImageComponents.sprite.name))
            {
                Debug.LogErrorFormat("Image error {0} != {1}", sprite.name, theImageComponents.sprite.name);
                if(debugText != null)
                {
                    debugText.text = string.Format("Image error {0} != {1}", sprite.name, theImageComponents.sprite.name);
                }
                // reset card sprite
                theImageComponents.sprite = sprite;
            }
            if (!cards[i].Equals(int.Parse(theTextComponents.text)))
            {
                Debug.LogErrorFormat("Text error {0} != {1}", cards[i], theTextComponents.text);
                if (debugText != null)
                {
                    debugText.text = string.Format("Text error {0} != {1}", cards[i], theTextComponents.text);
                }
                // reset card Text
                theTextComponents.text = cards[i].ToString();
            }
        }
    }

    /// <summary>
    /// Returns the active children of the container in hierarchy order and skips inactive ones.
    /// </summary>
    private List<GameObject> GetAllShowCards(GameObject cardsOfPlayer)
    {
        List<GameObject> showCards = new List<GameObject>();

        GameObject card;
        for (int i = 0; i < cardsOfPlayer.transform.childCount; i++)
        {
            card = cardsOfPlayer.transform.GetChild(i).gameObject;
            if (card.activeSelf)
            {
                showCards.Add(card);
            }
        }

        return showCards;
    }


    /// <summary>
    /// vec is only written to the log here. The hand is rebuilt from the index text on each visible
    /// card, so the choice follows what is on screen, not the cards list.
    /// </summary>
    internal int CalculateOutCard(Player p, int cardIn, ArrayList vec)
    {
        StringBuilder str = new StringBuilder();
        if (vec != null)
        {
            foreach (int ignoreCard in vec)
            {
                str.Append(", " + ignoreCard);
            }
        }
        Debug.LogFormat("{2}, player name = {0}, cardIn={1}, ignoreCards {3}",
            p.name.GetComponent<Text>().text, cardIn, Time.fixedTime, str.ToString());
        GameObject playerCards = p.cards;
        Text debugText = null;
        List<GameObject> showCards = GetAllShowCards(playerCards);

        int count = showCards.Count;
        int result = -1;

        List<MahjongData> checkCards = new List<MahjongData>();

        GameObject aCard;
        string theTextComponents;
        int card;
        bool hasCardIn = true;
        str = new StringBuilder();
        for (int i = 0; i < count; i++)
        {
            aCard = showCards[i];
            Text theTextComponent = aCard.transform.GetChild(2).gameObject.GetComponent<Text>();
            theTextComponents = theTextComponent.text;
            card = int.Parse(theTextComponents);
            str.Append(", " + theTextComponents);
            // hasCardIn stays true only while the drawn tile is not among the visible cards; in
            // that case it is appended after the loop.
            if (card == cardIn)
            {
                hasCardIn = false;
            }
            checkCards.Add((MahjongData)MjManager.g_mahjongDatas[card]);
        }
        if(cardIn > -1 && hasCardIn)
        {
            Debug.LogFormat("{2}, Add cardIn for CalculateOutCard! player name = {0}, cardIn={1}", 
                p.name.GetComponent<Text>().text, cardIn, Time.fixedTime);
            checkCards.Add((MahjongData)MjManager.g_mahjongDatas[cardIn]);
            str.Append(", " + cardIn);
        }
        Debug.Log(Time.fixedTime + ", " + str.ToString());

        string robotResult = CardOutRobot.CardOut_robot(checkCards);

        // An empty robot result falls back to a random tile from the same list.
        if (string.IsNullOrEmpty(robotResult))
        {
            int index = TipRobot.Instance.GetRandomInt(checkCards.Count);
            result = checkCards[index].ucIndex;

            Debug.LogErrorFormat("{2}, Robot Stop! player name = {0}, cardIn={1}, inputs :{3}",
                p.name.GetComponent<Text>().text, cardIn, Time.fixedTime, str.ToString());
            if (debugText != null)
            {
                debugText.text = string.Format("{0}", str.ToString());
            }
        }
        else
        {
            result = int.Parse(robotResult);
            Debug.LogFormat("{1}, CalculateOutCard result = {0}", result, Time.fixedTime);
        }

        return result;
    }
}
