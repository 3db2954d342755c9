/*
 * Shows a character avatar's bars by resizing panel clip rectangles: two stacked bars split a
 * count five per bar, and HP and energy fill in proportion. Start fills them with sample values.
 */
using UnityEngine;

/// <summary>
/// 角色头像操作
/// </summary>
public class CharacterAvatarBtn: MonoBehaviour
{

    public UIPanel bar1;
    public UIPanel bar2;
    public UILabel  hpNumber;
    public UIPanel hpPanel;
    public UIPanel energyPanel;
    /// <summary>
    /// Clip rectangles from full (height 120) down to almost empty; index 5 hides a bar.
    /// </summary>
    static Vector4[] barPos = new Vector4[]{
                 new Vector4(0,0,52,120),
                 new Vector4(0,0,52,100),
                 new Vector4(0,0,52,71),
                 new Vector4(0,0,52,44),
                 new Vector4(0,0,52,16),
                 new Vector4(0,0,52,1),
    };
    void Start(){

        setBarLeft(7);
        setHP(4787, 10000);
        setEnegry(3000, 10000);
    }
 
    void Update(){}

    public void setBarLeft(int count)
    {
        // Counts 5 to 10 keep bar1 full and show the rest on bar2; count 7 uses barPos[3], height
        // 44.
        if (count >=5) { 
            bar1.clipRange = barPos[0];
            bar2.clipRange = barPos[10-count];
        }
        else
        {
            bar2.clipRange = barPos[5];
            bar1.clipRange = barPos[5-count];

        }
    }
    /// <summary>
    /// 设置血量
    /// </summary>
    public void setHP(int hp,int maxHP) {
        float per = (float)hp / (float)maxHP;
        hpNumber.text = hp+"";
        // Width scales to 180, so 4787 of 10000 gives about 86.2; the small addend keeps the width
        // above zero.
        hpPanel.clipRange = new Vector4(0, 0, 180 * per + 0.000001f, 18);
    }

    /// <summary>
    /// 设置能量
    /// </summary>
    public void setEnegry(int energy, int maxEnergy) {
        float per = (float)energy / (float)maxEnergy;
        // Height scales to 120, so 3000 of 10000 gives 36.
        energyPanel.clipRange = new Vector4(0, 0, 52, 120 * per + 0.000001f);
    }
}
