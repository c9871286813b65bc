using UnityEngine;
/// <summary>
/// 数据管理，统一初始化数据
/// </summary>
public class DataManager : MonoBehaviour
{
    public static DataManager nInstace;

    /// <summary>
    /// 商城配置
    /// </summary>
    public C_Shop cShop;
    /// <summary>
    /// 其他配置
    /// </summary>
    public C_Other cOther;
    /// <summary>
    /// 科技配置
    /// </summary>
    public C_Tech cTech;
    /// <summary>
    /// 竞技场配置
    /// </summary>
    public C_PK cPK;
    /// <summary>
    /// 魔物配置
    /// </summary>
    public C_Monster cMonster;
    /// <summary>
    /// 魔王城配置
    /// </summary>
    public C_maze cMaze;
    /// <summary>
    /// 魔物进化配置
    /// </summary>
    public C_Superior cSuperior;
    /// <summary>
    /// 训练场配置
    /// </summary>
    public C_Training cTraining;
    /// <summary>
    /// 道具配置
    /// </summary>
    public C_pack cPack;
    /// <summary>
    /// 天赋配置
    /// </summary>
    public C_Talent cTalent;

    /// <summary>
    /// 商城数据
    /// </summary>
    public ShopData dShop;

    /// <summary>
    /// 个人数据
    /// </summary>
    public SelfData selfData;
    /// <summary>
    /// 魔物数据
    /// </summary>
    public MonsterData dMonster;
    /// <summary>
    /// 魔王城数据
    /// </summary>
    public MazeData dMaze;
    /// <summary>
    /// 魔物技能
    /// </summary>
    public SuperioData dSuperioData;
    /// <summary>
    /// 魔物升阶
    /// </summary>
    public TrainData dTrain;
    /// <summary>
    /// 道具数据
    /// </summary>
    public PackData dPack;
    /// <summary>
    /// 强化秘籍
    /// </summary>
    public TeachData dTeach;
    /// <summary>
    /// Configs are built before save data, so anything that reads a config while loading finds it
    /// present.
    /// </summary>
    private void Awake()
    {
        nInstace = this;
        InitConfig();
        InitData();
    }
    private void InitConfig()
    {
        cShop = new C_Shop();
        cOther = new C_Other();
        cTech = new C_Tech();
        cPK = new C_PK();
        cMonster = new C_Monster();
        cMaze = new C_maze();
        cSuperior = new C_Superior();
        cTraining = new C_Training();
        cPack = new C_pack();
        cTalent = new C_Talent();
    }
    private void InitData()
    {
        // Each data constructor publishes its own nInstace. Their order decides which instances
        // exist while later constructors run.
        dShop = new ShopData();
        selfData = new SelfData();
        dMonster = new MonsterData();
        dMaze = new MazeData();
        dSuperioData = new SuperioData();
        dTrain = new TrainData();
        dPack = new PackData();
        dTeach = new TeachData();
    }
}
