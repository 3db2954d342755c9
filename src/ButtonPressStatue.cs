/*
 * Tints a button's UISprite while it is pressed and sets it back to white on release. Start picks
 * the sprite, either the one on this object or, when IsSpecial is set, the one on the object that
 * SanguoPlayer.getObjByName returns for "sprite", and then registers FunOnPress as the press
 * handler.
 */
using UnityEngine;

public class ButtonPressStatue : MonoBehaviour
    {
        private UISprite btnImg;
        public bool IsSpecial = false;
        private Color hui = new Color(	0.7176471f,  0.6392157f,  0.48235294f);
        private Color bai = new Color(1,1,1);
        void Start()
        {
            if (IsSpecial)
            {
                btnImg = SanguoPlayer.getObjByName(gameObject, "sprite").GetComponent<UISprite>();
            }
            else
            {
                btnImg = gameObject.GetComponent<UISprite>();
            }

            UIEventListener.Get(this.gameObject).onPress = FunOnPress;
        }

        void Update()
        {

        }

        public void FunOnPress(GameObject obj, bool isPress)
        {
            // Does nothing when Start found no sprite.
            if (btnImg == null)
                return;

            if (isPress)
            {
                btnImg.color = hui;
            }
            else
            {
                btnImg.color = bai;
            }


        }
    }
