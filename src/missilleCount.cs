/*
 * Shows the first count images and hides the rest, rechecked every frame so changes to count
 * appear at once; count must stay between 0 and images.Length.
 */
using UnityEngine;
using UnityEngine.UI;

public class missilleCount : MonoBehaviour {

    public Image[] images;
    public int count = 10;


	void Start () {
        
        for (int index = 0; index < images.Length; index++) {

            images[index].gameObject.SetActive(false);
        }
    }
	
	void Update () {
        
        for (int index = 0; index < count; index++) {

            images[index].gameObject.SetActive(true);
        }

        for (int index = count; index < images.Length; index++) {

            images[index].gameObject.SetActive(false);
        }

    }
}
