/*
 * Splits a text asset into labels of ten lines each and stacks them vertically under an anchor
 * inside a scroll view. Only the page in view and its two neighbours stay active. Setup builds the
 * pages and caches the panel and scroll view that Update reads. Each frame, Update tracks which
 * page is current as the view scrolls and re-runs HandlePages when it changes.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScrollableText : MonoBehaviour 
{
    public UILabel _legalTextPagePrefab;
    private List<UILabel> _pageList;
    private UIPanel _panel;
    private UIScrollView _draggablePanel;
    public Transform _anchor;

    private int _currentPage;
    private int _pageSize = 10;
    
    public void Setup(TextAsset text)
    {
        _pageList = new List<UILabel>();
        _panel = GetComponent<UIPanel>();
        _draggablePanel = GetComponent<UIScrollView>();

        if (text != null)
        {
            string[] lines = text.text.Split(new string[] { "\n" }, System.StringSplitOptions.None);
            Vector3 initialPosition = _legalTextPagePrefab.transform.localPosition;
            for (int i = 0; i < lines.Length; i += _pageSize)
            {
                GameObject pageGo = (GameObject) Instantiate(_legalTextPagePrefab.gameObject);
                UILabel page = pageGo.GetComponent<UILabel>();
                _pageList.Add(page);

                string pageString = string.Empty;

                for (int j = i; j < (i + _pageSize); j++)
                {
                    if (j < lines.Length)
                    {
                        // Each line gets a newline in front, so every page begins with an empty
                        // line.
                        pageString += "\n" + lines[j];    
                    }
                    else
                    {
                        break;
                    }
                }
                page.text = pageString;
                pageGo.transform.SetParentAndCopyTransform(_anchor);
                pageGo.transform.localPosition = initialPosition;
                float pageHeight = page.height * page.transform.localScale.y;
                // The next page goes directly below this one, using this page's rendered height
                // after its text is set.
                initialPosition -= new Vector3(0, pageHeight, 0);
            }

            HandlePages();
        }

        _draggablePanel.ResetPosition();

        // Tratamento de acessibilidade: se o elemento ocupar apenas 1 página,
        // impedir o drag de atrapalhar o uso de switch control
        if (_pageList.Count == 1)
            _draggablePanel.disableDragIfFits = true;
    }

    void Update()
    {
        VerifyPageChange();
    }

    // Verificar se a página atual saiu da tela ou se uma página vizinha entrou na tela
    void VerifyPageChange()
    {
        // Runs every frame; with no pages there is nothing to check.
        if (_pageList.Count == 0)
            return;

        if (!_panel.IsVisible(_pageList[_currentPage]))
        {
            // Moves at most one page per frame toward a visible neighbour; if neither neighbour is
            // visible, the current page stays.
            if (_currentPage > 0 && _panel.IsVisible(_pageList[_currentPage - 1]))
            {
                _currentPage--;
            }

            if (_currentPage < _pageList.Count - 1 && _panel.IsVisible(_pageList[_currentPage + 1]))
            {
                _currentPage++;
            }

            HandlePages();
        }
    }

    // Ativa os gameobjects das páginas próximas da página atual e desativa os gameobjects distantes
    void HandlePages()
    {
        for (int i = 0; i < _pageList.Count; i++)
        {
            // Pages more than one away from the current page are deactivated, e.g. a current page
            // of 4 keeps 3, 4 and 5 active.
            if (i < _currentPage - 1 || i > _currentPage + 1)
            {
                if (_pageList[i].gameObject.activeInHierarchy)
                {
                    _pageList[i].gameObject.SetActive(false);
                }
            }
            else
            {
                if (!_pageList[i].gameObject.activeInHierarchy)
                {
                    _pageList[i].gameObject.SetActive(true);
                }
            }
        }
    }
}
