/*
 * Holds HUD references for a running game, exposes the last awakened instance, and shows the
 * virtual key manager on phones.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Game : MonoBehaviour
{
    public Game game;

    static private UI_Game instance;

    public Text gameTimeText;
    public Text deathNumberText;
    public GameResourceData timeGRD;

    public UI_VirtualKeyManager vkm;

    static public UI_Game GetInstance()
    {
        return instance;
    }

    private void Awake()
    {
        // GetInstance returns null until some instance has run Awake; the latest one wins.
        instance = this;
    }

    void Start()
    {
        if (Data.GamePlatform == GamePlatform.Phone)
        {
            vkm.gameObject.SetActive(true);
        }
    }

}
