/*
 * Holds fixed integer identifiers for guide scenes as constants, plus a minimum and maximum stage
 * value; the value 8 is not assigned.
 */
using UnityEngine;

public class GuideSceneSidClass 
{
    public const int GSSC_Home = 0;
    public const int GSSC_Stage = 1;
    public const int GSSC_Pub = 2;
    public const int GSSC_DownScene = 3;
    public const int GSSC_Blacksmith = 4;
    public const int GSSC_Formation = 5;
    public const int GSSC_School = 6;
    public const int GSSC_Fenjie = 7;
    public const int GSSC_Loot = 9;
    public const int GSSC_StageMin = 102;
    public const int GSSC_StageMax = 3103;
}
