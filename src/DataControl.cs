/*
 * Lazily created singleton holding three parsed config tables. init must run before the config and
 * touch tables are read, while the robot table stays null until other code assigns it.
 */
using System.Collections;

/// <summary>
/// 配置数据：json_config、json_touch 在 init 时载入；mJSON_ROBOT 由 ABResourceControl 或 EnvironmentControl 之后设置。
/// </summary>
public class DataControl
{
    private static DataControl mDataControl = null;

    //基本配置
    public Hashtable mJSON_CONFIG;
    //触摸配置
    public Hashtable mJSON_TOUCH;
    //机器人（车辆与场景）配置
    public Hashtable mJSON_ROBOT;

    private DataControl()
    {
    }

    public static DataControl getInstance
    {
        get
        {
            if (mDataControl == null)
            {
                mDataControl = new DataControl();
            }
            return mDataControl;
        }
    }

    public void init()
    {
        // Text that is not a JSON object, or not valid JSON, leaves the field null through the as
        // cast.
        mJSON_CONFIG = MHTool.jsonDecode(MHResourceCache.getInstance.readToString("Json/json_config")) as Hashtable;
        mJSON_TOUCH = MHTool.jsonDecode(MHResourceCache.getInstance.readToString("Json/json_touch")) as Hashtable;
    }
}
