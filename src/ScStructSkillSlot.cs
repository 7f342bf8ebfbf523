/*
 * Serializable skill settings with a cooldown helper and a field-by-field equality check.
 */
using UnityEngine;

[System.Serializable]
public class ScStructSkillSlot
{
    public string nameSkill;
    public int indexAnimation;
    public Sprite Thumbnail;
    public GameObject PrefabSkill;
    public bool IsUltimate;
    public float rangeSkill;
    public bool IsNeedTarget;
    public float Countdown;
    public float TimeCountdown;
    public float ManaRequired;

    public ScStructSkillSlot()
    {
        this.nameSkill = "NONE";
        this.indexAnimation = -1;
        this.Thumbnail = null;
        this.PrefabSkill = null;
        this.IsUltimate = false;
    }

    public void SetTimeCountDown()
    {
        // Stores the absolute end time of the cooldown: Time.time 10 with Countdown 3 gives 13.
        TimeCountdown = Time.time + Countdown;
    }



    /// <summary>
    /// Equal when name, animation index, thumbnail, prefab and ultimate flag match; range, target
    /// need, cooldown and mana are not compared. A null other throws.
    /// </summary>
    public bool Compare(ScStructSkillSlot other)
    {
        if (this.nameSkill == other.nameSkill)
        {
            if (this.indexAnimation == other.indexAnimation)
            {
                if (this.Thumbnail == other.Thumbnail)
                {
                    if (this.PrefabSkill == other.PrefabSkill)
                    {
                        if (this.IsUltimate == other.IsUltimate)
                        {
                            return true;
                        }
                    }
                }
            }
        }

        return false;
    }


}
