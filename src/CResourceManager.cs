/*
 * A singleton whose Init only calls the base CSingleton Init.
 */
using UnityEngine;

 public class CResourceManager : CSingleton<CResourceManager>
{
    public CResourceManager()
    {
    }

    public override void Init()
    {
        base.Init();
    }
}
