/*
 * One UI row for a missile movement entry: it shows the row's index, speed and lerp, and parses
 * the two numbers back as floats into a new MissileMovementData.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TestMissileMovementSettingItem : MonoBehaviour
{
    public Text Index;
    public InputField Speed;
    public InputField Lerp;

    public void SetValues(int index, MissileMovementData data)
    {
        Index.text = index.ToString();
        Speed.text = data.speed.ToString();
        Lerp.text = data.lerp.ToString();
    }

    public MissileMovementData GetValues()
    {
        return new MissileMovementData(float.Parse(Speed.text), float.Parse(Lerp.text));
    }
}
