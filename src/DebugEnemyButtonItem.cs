/*
 * Shows one enemy's sprite and its stored rush defeat turn, with buttons that lower or raise that
 * turn by one. SetEnemyId must be called first, because the buttons act on enemyId, which defaults
 * to 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugEnemyButtonItem : MonoBehaviour {

	[Header("Objects")]
	[SerializeField]
	private Image enemyImage;

	private int enemyId = 0;
	[SerializeField]
	private Text turnText;

	public void SetEnemyId(int id){
		enemyId = id;
		turnText.text = SaveData.Instance.rush.GetDefeatTurn(enemyId).ToString();
	}
	public void SetImage(Sprite sp){
		enemyImage.sprite = sp;
	}
	public void SetColor(Color color){
		enemyImage.color = color;
	}

	public void OnButtonMinusDefeatTurn(){
		SetDefeatTurn(SaveData.Instance.rush.GetDefeatTurn(enemyId) - 1);
	}
	public void OnButtonAddDefeatTurn(){
		SetDefeatTurn(SaveData.Instance.rush.GetDefeatTurn(enemyId) + 1);
	}

	private void SetDefeatTurn(int turn){
		// Nothing bounds the turn here, and the label shows the requested value rather than one
		// read back.
		SaveData.Instance.rush.SetDefeatTurn(enemyId, turn, true);
		turnText.text = turn.ToString();
	}
}
