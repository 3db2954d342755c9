/*
 * Loads the game's template tables at startup. loadAll first picks language-specific file names
 * and reloads localization, then walks the type list from getAllType. For each type it
 * deserializes a binary file from the user data folder into that type's static manager dictionary.
 * The static loaded flag makes later calls return early unless a reload is forced.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;

using UnityEngine;

public class SanguoXmlLoader
{
    /// <summary>
    /// These three names are null until SetReadLanguageFileName sets them, and the path builders
    /// use them for the three localized types.
    /// </summary>
    private static string cutscenefilename;
    private static string talkfilename;

    private static string answerfilename;

    private static XmlDocument xmlDoc;

    /// <summary>
    /// 根据语言设置数据文件名
    /// </summary>
    public static void SetReadLanguageFileName()
    {
        // Language types 1, 2 and 3 choose suffixed files; any other value leaves the previous
        // names in place.
        if (SanguoPlayer.getPlayerLanguageType == 1)
        {
            cutscenefilename = "CutSceneActionTemplate_CN";
            talkfilename = "TalkTemplate_CN";
            answerfilename = "AnswerTemplate_CN";
        }
        else if (SanguoPlayer.getPlayerLanguageType == 2)
        {
            cutscenefilename = "CutSceneActionTemplate_EN";
            talkfilename = "TalkTemplate_EN";
            answerfilename = "AnswerTemplate_EN";
        }
        else if (SanguoPlayer.getPlayerLanguageType == 3)
        {
            cutscenefilename = "CutSceneActionTemplate_TH";
            talkfilename = "TalkTemplate_TH";
            answerfilename = "AnswerTemplate_TH";
        }
    }

    /// <summary>
    /// Filled by init; it sets which types loadAllTemplateFromSerialFile loads and in what order.
    /// </summary>
    static List<Type> templateTypeList = new List<Type>();
    /// <summary>
    /// Set only when every template load reports success; it lets loadAll return early on later
    /// calls.
    /// </summary>
    static bool loaded = false;

    /**
	 * 模板类加载函数
	 */
    /// <summary>
    /// 模板型名称集合 静态方法实现
    /// </summary>
    /// <returns></returns>
    public static List<Type> getAllType()
    {
        // Every type listed here must expose a public static field named manager of type
        // Dictionary<int, BaseTemplate>, because load reads that field through reflection.
        List<Type> result = new List<Type>();
        result.Clear();

        result.Add(typeof(AITemplate));
        result.Add(typeof(CutSceneTemplate));
        result.Add(typeof(CutSceneActionTemplate));
        result.Add(typeof(MazeTemplate));
        result.Add(typeof(MazeMonsterTemplate));
        result.Add(typeof(AcRewardTemplate));
        result.Add(typeof(AchievementTemplate));
        result.Add(typeof(AnswerTemplate));
        result.Add(typeof(ArenaRankTemplate));
        result.Add(typeof(AuraTemplate));
        result.Add(typeof(BossBattleGiftTemplate));
        result.Add(typeof(BossBloodTemplate));
        result.Add(typeof(BuffTemplate));
        result.Add(typeof(ConditionTemplate));
        result.Add(typeof(CourseTemplate));
        result.Add(typeof(DayTask));
        result.Add(typeof(EquipFumoXilianTemplate));
        result.Add(typeof(GameActivityTemplate));
        result.Add(typeof(GuideOperationTemplate));
        result.Add(typeof(GuideTemplate));
        result.Add(typeof(GuildCardTemplate));
        result.Add(typeof(GuildSkillTemplate));
        result.Add(typeof(GuildTemplate));
        result.Add(typeof(HeroTemplate));
        result.Add(typeof(UsableItemTemplate));
        result.Add(typeof(JibanTemplate));
        result.Add(typeof(MonsterRobotTemplate));
        result.Add(typeof(MonsterTemplate));
        result.Add(typeof(NPCTalkRandTemplate));
        result.Add(typeof(NewFunOpenTemplate));
        result.Add(typeof(NpcTalkTaskConditionTemplate));
        result.Add(typeof(NoteTemplate));
        result.Add(typeof(PlayerTemplate));
        result.Add(typeof(PrizeTemplate));
        result.Add(typeof(RecruitListTemplate));
        result.Add(typeof(SigninTemplate));
        result.Add(typeof(SkillEffectTemplate));
        result.Add(typeof(SkillTemplate));
        result.Add(typeof(StageTemplate));
        result.Add(typeof(StuffTemplate));
        result.Add(typeof(TalkTemplate));
        result.Add(typeof(TaskTemplate));
        result.Add(typeof(UpStarTemplate));
        result.Add(typeof(VipConfigTemplate));
        result.Add(typeof(WorldsTemplate));
        result.Add(typeof(ZhongZhiTemplate));
        result.Add(typeof(EquipFragmentTemplate));
        result.Add(typeof(EquipTemplate));
        result.Add(typeof(ExpMaterialTemplate));
        result.Add(typeof(GemTemplate));
        result.Add(typeof(GiftTemplate));
        result.Add(typeof(MaterialTemplate));
        result.Add(typeof(PetFragmentTemplate));
        result.Add(typeof(SuitTemplate));

        result.Add(typeof(PetTaskConditionTemplate));
        result.Add(typeof(DuplicateTaskConditionTemplate));
        result.Add(typeof(EStrengthenConditionTemplate));
        result.Add(typeof(SkillConditionTemplate));
        result.Add(typeof(PetWakeConditionTemplate));
        result.Add(typeof(TrialsConditionTemplate));
        return result;
    }

    /// <summary>
    /// 初始化模板类型集合
    /// </summary>
    static void init()
    {
        templateTypeList = getAllType();
    }

    /**
	 * 读取所有游戏数据
	 */
    public static void loadAll(bool forceReload)
    {
        // A forced reload skips the loaded check, so the full sequence runs again even after a
        // successful load.
        if (forceReload) {

        }
        else if (loaded)
        {
            return;
        }

        //初始化语言包
        loadLanguage();
        //初始化模板集合类型函数
        init();
        //读取数据检查
        bool resulte = loadAllTemplateFromSerialFile();
        // If any template load fails, loaded stays false and the next non-forced call tries the
        // whole sequence again.
        if (resulte) {

            loaded = true;

            Debug.Log("<color=green> ..................................all data loaded</color>");
        }

    }
    /// <summary>
    /// 加载语言包
    /// </summary>
    public static void loadLanguage()
    {
        // Localization state is cleared before load so entries from a previous language do not
        // remain.
        SetReadLanguageFileName();
        LocalizationLoader.loaded = false;
        LocalizationLoader.manager.Clear();
        LocalizationLoader.load();
    }

    /// <summary>
    /// 根据模板型名称集合数据加载数据
    /// </summary>
    /// <returns></returns>
    private static bool loadAllTemplateFromSerialFile()
    {
        bool result = true;
        for (int i = 0; i < templateTypeList.Count; ++i)
        {
            bool success = load(templateTypeList[i]);
            // The &= keeps the loop going after a failure, so every type is tried and the result
            // is true only when all succeed.
            result &= success;
        }
        return result;
    }
    
    /// <summary>
    /// 生成用户目录中的文件路径
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public static string getSerialFilePathInUserFolder(Type type)
    {
        // Type.ToString gives the full type name; for HeroTemplate in the global namespace the
        // path ends in /data/HeroTemplate.txt.
        string fileName = type.ToString();
        if (type == typeof(CutSceneActionTemplate))
        {
            fileName = cutscenefilename;
        }
        if (type == typeof(TalkTemplate))
        {
            fileName = talkfilename;
        }
        if (type == typeof(AnswerTemplate))
        {
            fileName = answerfilename;
        }

        // Files are read from the platform's persistent data folder, under data/ with a .txt
        // extension.
        return Application.persistentDataPath + "/data/" + fileName + ".txt";
    }


    
    /// <summary>
    /// 生成资源目录中的文件路径
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
	public static string getSerialFilePathInDataFolder(Type type)
	{
		string fileName = type.ToString();
		if(type == typeof(CutSceneActionTemplate)){
			fileName =  cutscenefilename;
		}
		if(type == typeof(TalkTemplate)){
			fileName =  talkfilename;
		}

        if (type == typeof(AnswerTemplate))
        {
            fileName = answerfilename;
        }
		
		// Unlike the user-folder path, this is a relative Data/ path with no extension.
		return "Data/" + fileName + "";
    }

    /// <summary>
    /// 模板化数据加载核心(模板化方法)
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public static bool load(Type type)
    {
        BinaryFormatter bf = new BinaryFormatter();

        Dictionary<int, BaseTemplate> sourceObj;

        // Reflection finds the static manager field by name, so one method can serve every
        // template type.
        FieldInfo mgrFI = type.GetField("manager");
        sourceObj = (Dictionary<int, BaseTemplate>)mgrFI.GetValue(null);
        // A type whose manager is null is skipped and counted as a success.
        if (sourceObj == null)
        {
            return true;
        }

        // File.Open with FileMode.Open throws if the file does not exist; no false result is ever
        // returned.
        FileStream file = File.Open(getSerialFilePathInUserFolder(type), FileMode.Open);

        // The deserialized dictionary replaces the type's manager object instead of adding to the
        // old one.
        sourceObj = (Dictionary<int, BaseTemplate>)bf.Deserialize(file);
        mgrFI.SetValue(null, sourceObj);

        file.Close();
        return true;
    }
}
