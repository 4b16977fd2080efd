/*
 * At Start, tints the widget with the colour configured for the current partner. If the widget's
 * GameObject also has a UIButton, that colour is copied to the button's states so the button does
 * not revert to its own colours. With no partner or no matching entry, nothing changes.
 */
using System;
using UnityEngine;

public class PartnerTint : MonoBehaviour
{
    [SerializeField]
    private UIWidget _uiWidget = null;
    [SerializeField]
    private PartnerData[] _partners = null;

    private void Start()
    {
        PartnerManager.Partner currentpartner = PartnerManager.Instance.GetPartner();

        if (currentpartner != PartnerManager.Partner.None)
        {
            PartnerData partnerData = PartnerUtils.GetPartnerData<PartnerData>(currentpartner, _partners);

            if (partnerData != null)
            {
                _uiWidget.color = partnerData.Color;

                // Partner these widget also wants color the UIButton if any
                UIButton button = _uiWidget.gameObject.GetComponent<UIButton>();

                if (button != null)
                {
                    button.defaultColor = partnerData.Color;
                    button.hover = partnerData.Color;
                    button.pressed = partnerData.Color;
                    // This assignment overrides the previous one, so pressed ends up as the colour
                    // times 0.8. Unity scales all four components, so alpha 1 becomes 0.8 as well.
                    button.pressed = partnerData.Color * 0.8f;
                }
            }
        }
    }

#region Nested Types

    [Serializable]
    public class PartnerData : PartnerUtils.PartnerBaseData
    {
        [SerializeField]
        private Color _color = Color.white;

        public Color Color
        {
            get
            {
                return _color;
            }
        }
    }
    #endregion
}
