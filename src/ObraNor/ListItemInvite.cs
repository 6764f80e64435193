using UnityEngine;
using UnityEngine.UI;

namespace ObraNor
{
	/// <summary>
	/// One invitable friend: Facebook id, picture URL, and UI for name, picture and selection.
	/// </summary>
	public class ListItemInvite : MonoBehaviour
	{
		public string fId;
		public string picUrl;
		public Text txtName;
		public Image imgPic;
		public Toggle tglBtn;

		void Awake()
		{
			tglBtn.onValueChanged.AddListener(TglClickHandler);
		}

		public void AssignValues(string fId,string picUrl, string txtName, Sprite imgPic)
		{
			this.fId = fId;
			this.picUrl = picUrl;
			this.txtName.text = txtName;
			this.imgPic.sprite = imgPic;
		}

		/// <summary>
		/// A friend toggled on or off makes the select-all button recompute its state.
		/// </summary>
		public void TglClickHandler(bool isOn)
		{
			InviteHandler.instance.ChangeToggleState(InviteHandler.ToggleState.Partial);
		}
	}
}
