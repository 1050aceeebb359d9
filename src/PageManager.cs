/*
 * Opens the character confirm panel and the OTL panel; the confirm panel remembers which character
 * was picked, so its OK button hides the panel and buys that one through
 * GameManager.PurchasePlayerSet.
 */
using UnityEngine;

public class PageManager : MonoBehaviour
{
    public static PageManager Instance;

    public GameObject Char_Ok_Panel;
    public GameObject OTL_Panel;

    int _charIdx;

    void Awake()
    {
        Instance = this;
    }

    public void Open_Char_Ok_Panel(int playerIdx)
    {
        _charIdx = playerIdx;
        Char_Ok_Panel.SetActive(true);
    }

    // The confirm panel's OK button.
    public void OnClick_Char_Ok()
    {
        Char_Ok_Panel.SetActive(false);
        GameManager.Instance.PurchasePlayerSet(_charIdx);
    }

    public void Open_OTL_Panel()
    {
        OTL_Panel.SetActive(true);
    }
}
