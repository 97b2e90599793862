/*
 * Keeps a static reference to this instance from Awake until releaseRes clears it, so others reach
 * it through getInstance; the start and update hooks do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenuUI : MHGameObject
{
    private static MainMenuUI mMainMenuUI;

    public MainMenuUI()
    {
        
    }

    void Awake()
    {
        mMainMenuUI = this;
        getGameObject.name = "MainMenuUI";
    }

    
    /// <summary>
    /// 获取类对象
    /// </summary>
    public static MainMenuUI getInstance
    {
        get
        {
            return mMainMenuUI;
        }
    }

    public void start()
    {
        
    }

    public void fixedUpdate()
    {
        
    }

    public void update()
    {
        
    }

    /// <summary>
    /// 释放资源
    /// </summary>
    public void releaseRes()
    {
        mMainMenuUI = null;
    }

}
