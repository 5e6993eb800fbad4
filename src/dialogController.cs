using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Purchase dialog for a locked car, track or missile. mainUi opens it with setDialog(index, price).
/// A bought item is stored as "Buy" under buyKey ("CarBuy", "TrackBuy" or "MissileBuy") followed by
/// index + 2, the key mainUi reads for that item.
/// </summary>
public class dialogController : MonoBehaviour {

    public Image dialogImage;
    public Text dialogText;
    public string buyKey;

    private int itemIndex;
    private int itemPrice;


    void Start () {

        dialogImage.gameObject.SetActive(false);
    }

    public void setDialog(int index, int price) {

        itemIndex = index;
        itemPrice = price;
        dialogText.text = "Buy for " + price + " coins?";
        dialogImage.gameObject.SetActive(true);
    }

    public void BuyButton() {

        // Only the item and price of an open dialog can be bought.
        if (!dialogImage.gameObject.activeSelf) {

            return;
        }

        int coins = PlayerPrefs.GetInt("Coins");

        if (coins >= itemPrice) {

            PlayerPrefs.SetInt("Coins", coins - itemPrice);
            PlayerPrefs.SetString(buyKey + (itemIndex + 2), "Buy");
            dialogImage.gameObject.SetActive(false);
        }
        else {

            dialogText.text = "Not enough coins";
        }
    }

    public void CloseButton() {

        dialogImage.gameObject.SetActive(false);
    }
}
