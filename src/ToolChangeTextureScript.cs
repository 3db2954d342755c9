/*
 * Picks a full-screen texture at Awake from textureType and SanguoPlayer.getPlayerLanguageType,
 * and loads it with Resources.Load from UI/Atlas/fullscreen into the UITexture on the same
 * GameObject. Each textureType branch follows the same pattern: language type 4 takes the _KR
 * file, 1 the _CN file (the bare name for the P1 to P4 images), 2 the _EN file, and any other
 * value, 3 and 0 included, the _TH file. A textureType that matches no branch leaves the texture
 * untouched.
 */
using UnityEngine;

public class ToolChangeTextureScript : MonoBehaviour {
    /// <summary>
    /// Set per instance in the inspector. The default selects the zhaocaijinbao images.
    /// </summary>
    public ChangeTextureType textureType = ChangeTextureType.CTT_招财金宝;

    // Use this for initialization
	void Awake () {
        // Needs a UITexture on this GameObject. Every branch below assigns its mainTexture.
        UITexture texture = gameObject.GetComponent<UITexture>();

        if (textureType == ChangeTextureType.CTT_招财金宝)
        {
            // getPlayerLanguageType is read again for each comparison, so only its value at Awake
            // matters.
            if (SanguoPlayer.getPlayerLanguageType == 4)
            {
                // Resources.Load returns null for a missing path, and the as cast gives null for a
                // non-Texture asset. Either way mainTexture becomes null.
                texture.mainTexture = Resources.Load("UI/Atlas/fullscreen/zhaocaijinbao_KR") as Texture;
            }
            else if (SanguoPlayer.getPlayerLanguageType == 1)
            {
                texture.mainTexture = Resources.Load("UI/Atlas/fullscreen/zhaocaijinbao_CN") as Texture;
            }
            else if (SanguoPlayer.getPlayerLanguageType == 2)
            {
                texture.mainTexture = Resources.Load("UI/Atlas/fullscreen/zhaocaijinbao_EN") as Texture;
            }
            else
            {
                // This fallback takes every language type not matched above, including 3, which
                // ToolChangeLabelScript also treats specially.
                texture.mainTexture = Resources.Load("UI/Atlas/fullscreen/zhaocaijinbao_TH") as Texture;
            }
        }
        else if (textureType == ChangeTextureType.CTT_首充奖励)
        {
            // Same language mapping as the branch above, applied to the shouchongjiangli files.
            if (SanguoPlayer.getPlayerLanguageType == 4)
            {
                texture.mainTexture = Resources.Load("UI/Atlas/fullscreen/shouchongjiangli_KR") as Texture;
            }
            else if (SanguoPlayer.getPlayerLanguageType == 1)
            {
                texture.mainTexture = Resources.Load("UI/Atlas/fullscreen/shouchongjiangli_CN") as Texture;
            }
            else if (SanguoPlayer.getPlayerLanguageType == 2)
            {
                texture.mainTexture = Resources.Load("UI/Atlas/fullscreen/shouchongjiangli_EN") as Texture;
            }
            else
            {
                texture.mainTexture = Resources.Load("UI/Atlas/fullscreen/shouchongjiangli_TH") as Texture;
            }
        }
        else if (textureType == ChangeTextureType.CTT_开场动画1)
        {
            // For language type 1 the P images have no suffix, so for example P1 is loaded instead
            // of a P1_CN file.
            if (SanguoPlayer.getPlayerLanguageType == 4)
            {
                texture.mainTexture = Resources.Load("UI/Atlas/fullscreen/P1_KR") as Texture;
            }
            else if (SanguoPlayer.getPlayerLanguageType == 1)
            {
                texture.mainTexture = Resources.Load("UI/Atlas/fullscreen/P1") as Texture;
            }
            else if (SanguoPlayer.getPlayerLanguageType == 2)
            {
                texture.mainTexture = Resources.Load("UI/Atlas/fullscreen/P1_EN") as Texture;
            }
            else 
            {
                texture.mainTexture = Resources.Load("UI/Atlas/fullscreen/P1_TH") as Texture;
            }
        }
        else if (textureType == ChangeTextureType.CTT_开场动画2)
        {
            // Same mapping as CTT_开场动画1, applied to the P2 files.
            if (SanguoPlayer.getPlayerLanguageType == 4)
            {
                texture.mainTexture = Resources.Load("UI/Atlas/fullscreen/P2_KR") as Texture;
            }
            else if (SanguoPlayer.getPlayerLanguageType == 1)
            {
                texture.mainTexture = Resources.Load("UI/Atlas/fullscreen/P2") as Texture;
            }
            else if (SanguoPlayer.getPlayerLanguageType == 2)
            {
                texture.mainTexture = Resources.Load("UI/Atlas/fullscreen/P2_EN") as Texture;
            }
            else
            {
                texture.mainTexture = Resources.Load("UI/Atlas/fullscreen/P2_TH") as Texture;
            }
        }
        else if (textureType == ChangeTextureType.CTT_开场动画3)
        {
            // Same mapping as CTT_开场动画1, applied to the P3 files.
            if (SanguoPlayer.getPlayerLanguageType == 4)
            {
                texture.mainTexture = Resources.Load("UI/Atlas/fullscreen/P3_KR") as Texture;
            }
            else if (SanguoPlayer.getPlayerLanguageType == 1)
            {
                texture.mainTexture = Resources.Load("UI/Atlas/fullscreen/P3") as Texture;
            }
            else if (SanguoPlayer.getPlayerLanguageType == 2)
            {
                texture.mainTexture = Resources.Load("UI/Atlas/fullscreen/P3_EN") as Texture;
            }
            else
            {
                texture.mainTexture = Resources.Load("UI/Atlas/fullscreen/P3_TH") as Texture;
            }
        }
        else if (textureType == ChangeTextureType.CTT_开场动画4)
        {
            // Same mapping as CTT_开场动画1, applied to the P4 files. Adding a new ChangeTextureType
            // value needs its own branch, or Awake does nothing for it.
            if (SanguoPlayer.getPlayerLanguageType == 4)
            {
                texture.mainTexture = Resources.Load("UI/Atlas/fullscreen/P4_KR") as Texture;
            }
            else if (SanguoPlayer.getPlayerLanguageType == 1)
            {
                texture.mainTexture = Resources.Load("UI/Atlas/fullscreen/P4") as Texture;
            }
            else if (SanguoPlayer.getPlayerLanguageType == 2)
            {
                texture.mainTexture = Resources.Load("UI/Atlas/fullscreen/P4_EN") as Texture;
            }
            else
            {
                texture.mainTexture = Resources.Load("UI/Atlas/fullscreen/P4_TH") as Texture;
            }
        }
    }
}
