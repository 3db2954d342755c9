/*
 * Places one sprite along one edge of a 1280 by 720 area and pushes it outward by an offset that
 * shrinks as the slide amount grows. initWidget moves the widget back to its local origin, stores
 * the edge, maximum and slide, and lays the sprite out. OnBackClicked moves the widget to (5000,
 * 5000) instead of disabling it. Awake stores each new component in the static instance field,
 * replacing any earlier one.
 */
using UnityEngine;

public class HomeSlideWidget : MonoBehaviour
{

    public UISprite slideSprite; 

    private HomeSlideType m_slideType; 

    private float m_maxSlide; 
    private float m_slide; 

    public enum HomeSlideType
    {
        HST_Top, 
        HST_Down, 
        HST_Left,
        HST_Right,
    }

    public static HomeSlideWidget instance = null;

    void Awake()
    {
        instance = this;
    }

    public void initWidget(HomeSlideType type, float maxSlide, float slide)
    {
        gameObject.transform.localPosition = new Vector3(0, 0, 0);

        m_slideType = type;
        m_maxSlide = maxSlide;
        m_slide = slide;
        updateUI();
    }


    private void updateUI()
    {
        float WIDGET_WIDTH = 1280f;
        float WIDGET_HEIGHT = 720f;
        // The slide is capped at 300 and turned into a fraction, and the offset runs from 10 down
        // to 0. For example, slide 150 gives 0.5 and an offset of 5, while any slide of 300 or
        // more gives 0.
        float slidePercent = (m_slide / 300f) > 1 ? 1 : (m_slide / 300f);
        float slideNumber = 10 - 10 * slidePercent;

        if ((int)m_slideType == (int)HomeSlideType.HST_Top)
        {
            // The top and bottom sprites are rotated 90 degrees, so their height spans the width
            // of the area.
            slideSprite.height = (int)WIDGET_WIDTH;

            slideSprite.transform.localRotation = Quaternion.Euler(0f, 0f, -90);
            // Sits just beyond the top edge: y = 360 plus the offset.
            slideSprite.transform.localPosition = new Vector3(0, WIDGET_HEIGHT / 2 + slideNumber, 0);

        }
        else if (m_slideType == HomeSlideType.HST_Down)
        {
            slideSprite.height = (int)WIDGET_WIDTH;

            slideSprite.transform.localRotation =  Quaternion.Euler(0f, 0f, 90);
            slideSprite.transform.localPosition = new Vector3(0, -(WIDGET_HEIGHT / 2 + slideNumber), 0);

        }
        else if (m_slideType == HomeSlideType.HST_Left)
        {
            // Left and right sprites are not turned sideways, so their height spans the 720 height
            // of the area.
            slideSprite.height = (int)WIDGET_HEIGHT;

            slideSprite.transform.localRotation =  Quaternion.Euler(0f, 0f, 0); ;
            slideSprite.transform.localPosition = new Vector3(-(WIDGET_WIDTH / 2 + slideNumber), 0, 0);

        }
        else
        {
            // This branch handles HST_Right and any other value not matched above.
            slideSprite.height = (int)WIDGET_HEIGHT;

            slideSprite.transform.localRotation = Quaternion.Euler(0f, 0f, 180); ;
            slideSprite.transform.localPosition = new Vector3(WIDGET_WIDTH / 2 + slideNumber, 0, 0);
        }
    }

    public void OnBackClicked()
    {
        gameObject.transform.localPosition = new Vector3(5000, 5000, 0);
    }



  
}
