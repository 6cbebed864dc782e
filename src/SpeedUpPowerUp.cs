/*
 * Activating it sets the spider's speedModifier to 2 and prints a message.
 */
using UnityEngine;

public class SpeedUpPowerUp : PowerUp
{
    public override void Activate(Spider spider)
    {
        spider.speedModifier = 2;
        print("Speed");
    }


}
