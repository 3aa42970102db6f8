/*
 * At Awake it registers each listed panel object under the type whose name matches the object's
 * name, then opens Title and sets up the SDK. Open and Close look a panel up by type and toggle
 * its active state.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using TJ.Plugins.Core;

public class UIManager : MonoBehaviour
{
    public static UIManager instance;
    public List<GameObject> panels;
    public Dictionary<Type, GameObject> dic = new Dictionary<Type, GameObject>();

    private void Awake()
    {
        RegisterPanels();
        instance = this;
        Open<Title>(); 
        TJSDKBase.Instance.Setup();
        Debug.Log(TJ.DevKit.TJDK.GO);
    }

    public void RegisterPanels()
    {
        for (int i = 0; i < panels.Count; i++)
        {
            // Type.GetType returns null when the name does not resolve, and Dictionary.Add throws
            // on a null key or a duplicate.
            dic.Add(Type.GetType(panels[i].name), panels[i]);
        }
    }

    public void Open<T>() where T : UISingleton<T>
    {
        dic[typeof(T)].SetActive(true);
    }

    public void Close<T>() where T : UISingleton<T>
    {
        dic[typeof(T)].SetActive(false);
    }
}
