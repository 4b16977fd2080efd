/*
 * Stacks the visible settings rows downward at Awake and lets callers reset the list scroll view.
 */
using UnityEngine;

public class SettingsScreenContentController : MonoBehaviour
{
	[System.Serializable]
	public class SettingsItemCfg
	{
		[SerializeField]
		private SettingsItem _settingItem;

		[SerializeField]
		private int _itemHeight;

		public SettingsItem SettingItem
		{
			get
			{
				return _settingItem;
			}
		}

		public int ItemHeight
		{
			get
			{
				return _itemHeight;
			}
		}
	}

	public UIScrollView _listDraggablePanel;

	[SerializeField]
	private SettingsItemCfg[] _itemsCfg;

	[SerializeField]
	private int _firstItemPosY;

	private void Awake()
	{
		int posY = _firstItemPosY;
		bool isFirst = true;
		SettingsItemCfg[] itemsCfg = _itemsCfg;
		foreach (SettingsItemCfg settingsItemCfg in itemsCfg)
		{
			SettingsItem settingItem = settingsItemCfg.SettingItem;
			// Hidden rows are deactivated and take no space. The first visible row sits at
			// _firstItemPosY, and each later visible row sits lower by its own ItemHeight. For
			// example, a start of 100 with heights 40 then 60 gives 100, 60, 0, so the first row's
			// height is never used.
			if (settingItem.ShouldAppear())
			{
				Vector3 localPosition = settingItem.transform.localPosition;
				if (isFirst)
				{
					isFirst = false;
				}
				else
				{
					posY -= settingsItemCfg.ItemHeight;
				}
				localPosition.y = posY;
				settingItem.transform.localPosition = localPosition;
			}
			else
			{
				settingItem.gameObject.SetActive(false);
			}
		}
	}

	public void ResetListDraggablePanelPosition()
	{
		_listDraggablePanel.ResetPosition();
	}
}
