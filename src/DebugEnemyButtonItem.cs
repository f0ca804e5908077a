using UnityEngine;
using UnityEngine.UI;

public class DebugEnemyButtonItem : MonoBehaviour {

	[Header("Objects")]
	[SerializeField]
	private Image enemyImage;

	private int enemyId = 0;
	[SerializeField]
	private Text turnText;

	public void SetEnemyId(int id){}
	public void SetImage(Sprite sp){}
	public void SetColor(Color color){}

	public void OnButtonMinusDefeatTurn(){}
	public void OnButtonAddDefeatTurn(){}
}
