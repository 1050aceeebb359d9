// Stand-in for the NGUI interface kit: the label, button and sprite that the scripts set.
using UnityEngine;

public class UILabel : MonoBehaviour
{
    public string text = "";
}

public class UIButton : MonoBehaviour
{
    public bool isEnabled = true;
}

public class UISprite : MonoBehaviour
{
    public float fillAmount;
}
