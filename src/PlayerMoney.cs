using UnityEngine;

/// <summary>
/// The player's money, saved in PlayerPrefs, which the garage spends.
/// </summary>
public class PlayerMoney : MonoBehaviour {

	public void AddPlayerMoney (int cash) {
		PlayerPrefs.SetInt("PlayerMoney", PlayerPrefs.GetInt("PlayerMoney") + cash);
	}
}
