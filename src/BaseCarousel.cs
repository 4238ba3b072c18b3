/*
 * A screen of cards. AddItem copies the scene's item template for each entry; the cards stand
 * DISTANCE_BETWEEN_CARDS apart with the selected one (m_nIndex) in the middle, large and the
 * only one Selected. A swipe left selects the next card, a swipe right the previous one.
 */
using System.Collections.Generic;
using UnityEngine;

public class BaseCarousel : BaseScreen
{
    public CarouselItem ItemTemplate;

    protected int m_nIndex = 0;

    private List<CarouselItem> m_arrItems = new List<CarouselItem>();

    public void Start()
    {
        LayoutItems();
    }

    public virtual void OnGUI()
    {
    }

    public void AddItem(string label, object data)
    {
        CarouselItem item = Instantiate(ItemTemplate) as CarouselItem;
        item.name = label;
        item.transform.parent = transform;
        item.Init(data);
        m_arrItems.Add(item);

        LayoutItems();
    }

    public override void HandleSwipe(ScreenManager.SwipeDirection direction)
    {
        if (direction == ScreenManager.SwipeDirection.Left)
            m_nIndex++;
        else if (direction == ScreenManager.SwipeDirection.Right)
            m_nIndex--;
        else
            return;

        m_nIndex = Mathf.Clamp(m_nIndex, 0, m_arrItems.Count - 1);
        LayoutItems();
    }

    private void LayoutItems()
    {
        int selected = Mathf.Clamp(m_nIndex, 0, m_arrItems.Count - 1);

        for (int i = 0; i < m_arrItems.Count; i++)
        {
            CarouselItem item = m_arrItems[i];
            item.Selected = i == selected;
            item.transform.position = new Vector3((i - selected) * ConstantManager.DISTANCE_BETWEEN_CARDS, 0f, 0f);
            item.transform.localScale = Vector3.one * (item.Selected ? ConstantManager.LARGE_CAROUSEL_ITEM_SCALE : ConstantManager.SMALL_CAROUSEL_ITEM_SCALE);
            item.PositionChanged();
        }
    }
}
