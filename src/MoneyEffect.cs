using UnityEngine;

/// <summary>
/// A coin that travels from the paying seat to the one paid.
/// </summary>
public class MoneyEffect : MonoBehaviour
{
    public GameObject Coin;

    public void onPay(Vector3 target)
    {
        // With no frame loop the coin lands at once.
        Coin.SetActive(true);
        Coin.transform.position = target;
    }
}
