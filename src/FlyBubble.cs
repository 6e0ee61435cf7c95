/*
 * Holds a shot bubble's flight state: a velocity, a working local position copied from the bubble,
 * and a parked flag. The angle constructor takes radians and builds a velocity of length
 * GameConfig.FlyBubbleSpeed. UpdateBubbleLocalPos writes the working position back to the bubble.
 */
using UnityEngine;

public class FlyBubble  {
	
	public Bubble bubble;
	
	public Vector2 speed;
	public Vector3 localPos;
	
	public bool isParked;
	
	public FlyBubble(Bubble bubble, Vector2 speed)
	{
		this.bubble = bubble;
        this.speed = speed;

        localPos = bubble.localPos;

        isParked = false;
	}

    public FlyBubble(Bubble bubble,float angle)
    {
        this.bubble = bubble;
        this.speed = new Vector2(GameConfig.FlyBubbleSpeed * Mathf.Cos(angle), GameConfig.FlyBubbleSpeed * Mathf.Sin(angle));

        localPos = bubble.localPos;

        isParked = false;
    }
	
	public void UpdateBubbleLocalPos()
	{
		bubble.localPos = localPos;
	}
}
