/*
 * Power-up that sets the collecting spider's strengthModifier to 2.
 */
using UnityEngine;

public class StrengthPowerUp: PowerUp
{
    public override void Activate(Spider spider)
    {
        spider.strengthModifier = 2;
    }
}
