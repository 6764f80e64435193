/*
 * Holds one leaderboard row's Facebook id, picture URL and UI references; AssignValues writes all
 * five values, putting the text and sprite into the referenced components.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ObraNor
{
	public class ListItemLeaderboard : MonoBehaviour
	{
		public string fId;
		public string picUrl;
		public Text txtName;
		public Text txtScore;
		public Image imgPic;

		public void AssignValues(string fId,string picUrl, string txtName, string txtScore, Sprite imgPic)
		{
			this.fId = fId;
			this.picUrl = picUrl;
			this.txtName.text = txtName;
			this.txtScore.text = txtScore;
			this.imgPic.sprite = imgPic;
		}
	}
}
