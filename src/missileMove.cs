/*
 * Moves the object along its local up axis at missileSpeed units per second. On touching an object
 * tagged "Enemy Car", it destroys both objects and adds one to the stored "Coins" count.
 */
using UnityEngine;

public class missileMove : MonoBehaviour {

    public float missileSpeed;

	void Start () {
		
	}
	
	void Update () {

        transform.Translate(Vector3.up * missileSpeed * Time.deltaTime);
	}

    /// <summary>
    /// The collision and trigger handlers do the same work, so a hit counts whether or not the
    /// colliders are set as triggers.
    /// </summary>
    void OnCollisionEnter2D(Collision2D other) {

        if (other.gameObject.tag == "Enemy Car") {

            Destroy(other.gameObject);
            Destroy(gameObject);
            int coins = PlayerPrefs.GetInt("Coins");
            coins++;
            PlayerPrefs.SetInt("Coins", coins);
        }
    }

    void OnTriggerEnter2D(Collider2D other) {

        if (other.gameObject.tag == "Enemy Car") {

            Destroy(other.gameObject);
            Destroy(gameObject);
            int coins = PlayerPrefs.GetInt("Coins");
            coins++;
            PlayerPrefs.SetInt("Coins", coins);
        }
    }
}
