/*
 * Retouching side menu. Hide and unhide both activate PC.objGUISubTools and call StartGomme with
 * true or false. They then close the right menu, hide the button holder and set
 * PC.objObjInteraction inactive while the tool runs. Reset calls resetEraserV2.
 */
using RentaRa.Managers;
using Zalnorel.Global;
using Zalnorel.Tools;
using UnityEngine;
using UnityEngine.UI;

namespace RentaRa.UI.Montage
{
	public class SideMenuRetouching : SideMenu
	{
		[SerializeField] [Space] private Button hideButton;
		[SerializeField] private Button unHideButton;
		[SerializeField] private Button resetRetouchingButton;

		private void Start()
		{
			hideButton.onClick.AddListener(() => OnHideButtonPressed());
			unHideButton.onClick.AddListener(() => OnUnHideButtonPressed());
			resetRetouchingButton.onClick.AddListener(() => ResetMaskButtonPressed()); 
		}

		private void OnHideButtonPressed()
		{
			PC.objGUISubTools.Activate();
			PC.objGUISubTools.StartGomme(true);
			MontageManager.Instance.CanvasMontage.RightMenuHolderMontage.Close();
			MontageManager.Instance.CanvasMontage.HideButtonsHolder();
			// Turned off last, after the menus are closed, so object interaction stays off while
			// the tool is in use.
			PC.objObjInteraction.Active = false;
		}

		private void OnUnHideButtonPressed()
		{
			PC.objGUISubTools.Activate();
			PC.objGUISubTools.StartGomme(false);
			MontageManager.Instance.CanvasMontage.RightMenuHolderMontage.Close();
			MontageManager.Instance.CanvasMontage.HideButtonsHolder();
			PC.objObjInteraction.Active = false;
		}
		
		private void ResetMaskButtonPressed()
		{
			PC.objGUISubTools.resetEraserV2();
		}
	}
}
