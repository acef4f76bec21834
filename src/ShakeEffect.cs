//	Trembling:描述物体颤抖

using UnityEngine;

/// <summary>
/// Jitters the object in X and Y around the position saved when Shake is called. Other code must
/// call Act once per step. Each call advances progress by frameTime, so the default 0.04 gives
/// about 25 steps. The amplitude offsetXY * 0.2^progress shrinks to a fifth of its start. Once
/// progress passes 1, the saved position is restored.
/// </summary>
public class ShakeEffect:MonoBehaviour
{
	public bool isShaking=false;
	private Vector3 originalPosition;
	private float recordProgress;
	public float offsetXY=0.01f;
	public float frameTime = 0.04f; // 画面范围执行时间
	private float lx = 0;
	private float ly = 0;
	
	// 执行shake
	public void Act(){
		if(isShaking)
		{
			// frame
			recordProgress += frameTime; // 总时间为一秒
			if (recordProgress > 1)
			{
				isShaking = false;
				recordProgress = 1;
				// The position is restored before Init, so Init saves the original position again.
				transform.position = originalPosition;
				
				Init();
			}
			else
			{
				// 距离差和时间有关
				float lz = Mathf.Pow(0.2f, recordProgress) * offsetXY;
				
				// 取得-lz - lz之间的随机数
				float x = (Random.value * 2 - 1) * lz;
				float y = (Random.value * 2 - 1) * lz;
				
				// 抖动不能太直接,加入临近修正 0.9
				lx = x * 0.9f + lx * 0.1f;
				ly = y * 0.9f + ly * 0.1f;
				
				transform.position = new Vector3(originalPosition.x + lx, originalPosition.y + ly, originalPosition.z);
			}
		}
	}
	
	private void Init()
	{
		originalPosition = transform.position;
		recordProgress = 0;
		lx = 0;
		ly = 0;
	}
	
	public bool IsShaking()
	{
		return isShaking;
	}
	
	// 这个表面上写起来是对抖动进行控制
	public void Shake()
	{
		// 初始化变量
		// A shake still running first puts the object back where it started.
		if (isShaking)
			transform.position = originalPosition;
		Init();
		isShaking=true;
	}
}
