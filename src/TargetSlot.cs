/*
 * A UI slot that shows a target's icon and its required number. Static helpers return fixed x
 * positions for rows of one to three slots.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PriveLio.Diagnostics;

public class TargetSlot : MonoBehaviour
{
	public tk2dSprite icon;
	public tk2dTextMesh txtNumber;

    // static members
    public static TargetSlot selectTs;
    public static List<TargetSlot> targetSlots;
	
	// non static members.
    TS_TYPE ts_type;
	int data;
	
	public TS_TYPE Ts_Type
	{
        get { return ts_type; }
		// BAR, CONE, SCORE and SHADE have their own sprites. Any other type uses "block_" followed
		// by its enum member name in lower case.
		set
		{
            ts_type = value;
            if(value == TS_TYPE.BAR)
            {
                icon.SetSprite("collect_01");
            }
            else if(value == TS_TYPE.CONE)
            {
                icon.SetSprite("collect_02");
            }
            else if(value == TS_TYPE.SCORE)
            {
                icon.SetSprite("icon_score");
            }
            else if (value == TS_TYPE.SHADE)
            {
                icon.SetSprite("icon_mission_ice");
            }
            else
            {
                string spriteName = string.Format("block_{0}", value.ToString().ToLower());
                icon.SetSprite(spriteName);
            }	
		}
	}

	void Start ()
	{
	}

	
	void Update ()
	{
	}
	
	public void Init(TS_DATA _tsData)
	{
        data = _tsData.value;
		// The type is assigned through the property so the icon sprite is updated too.
		Ts_Type = _tsData.ts_type;
		
		// This adds group separators, so 12345 shows as "12,345" and 0 as "0". The separator
		// depends on the current culture.
		txtNumber.text =  string.Format("{0:#,###0}", data);
		txtNumber.Commit();
	}


    public static void Select(int idx)
	{
	}



    /// <summary>
    /// For n from 1 to 3, returns n preset positions ordered left to right. For any other n the
    /// assertion fires and the list holds no entries. xBound is not read.
    /// </summary>
    public static List<Vector3> DevineNPosition( float xBound, int n)
    {
        List<Vector3> posList = new List<Vector3>();

        if (n == 1)
        {
            posList.Add(new Vector3(-0.3f, 0, 0));
        }
        else if (n == 2)
        {
            posList.Add(new Vector3(-2.11f, 0, 0));
            posList.Add(new Vector3(2.07f, 0, 0));
        }
        else if (n == 3)
        {
            posList.Add(new Vector3(-2.96f, 0, 0));
            posList.Add(new Vector3(0.96f, 0, 0));
            posList.Add(new Vector3(3.49f, 0, 0));
         }
        else
        {
            Debugger.Assert(false, "ask target 1~3 nor is wrong" + n);
        }

        return posList;
    }

    /// <summary>
    /// Uses the same rules as DevineNPosition but with a different set of preset offsets. For n of
    /// 1 the slot sits at the origin.
    /// </summary>
    public static List<Vector3> DevineNCPosition(float xBound, int n)
    {
        List<Vector3> posList = new List<Vector3>();

        if (n == 1)
        {
            posList.Add(new Vector3(0, 0, 0));
        }
        else if (n == 2)
        {
            posList.Add(new Vector3(-1.61f, 0, 0));
            posList.Add(new Vector3(1.87f, 0, 0));
        }
        else if (n == 3)
        {
            posList.Add(new Vector3(-2.26f, 0, 0));
            posList.Add(new Vector3(0.66f, 0, 0));
            posList.Add(new Vector3(3.19f, 0, 0));
         }
        else
        {
            Debugger.Assert(false, "ask target 1~3 nor is wrong" + n);
        }

        return posList;
    }
}


public struct TS_DATA
{
    public TS_TYPE ts_type;
    public int value;
    public int current;

    /// <summary>
    /// current defaults to 0 when it is not given.
    /// </summary>
    public TS_DATA(TS_TYPE _ts_type, int _value, int _current =0) { ts_type = _ts_type; current = _current; value = _value; }
    
    
}
