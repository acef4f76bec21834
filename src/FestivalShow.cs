using UnityEngine;

/// <summary>축제 이미지 러너용 컨트롤 스크립트. 축제별 FESTIVAL_TYPE 설정 후 바인딩 해주어야 함.</summary>
public class FestivalShow : MonoBehaviour {
	public Festivals FESTIVAL_TYPE = Festivals.Christmas;
	
	void Awake()
	{
		if(GameHelper.GetFestivalType() != FESTIVAL_TYPE )
		{
			this.gameObject.SetActiveRecursively(false);
		}
	}
	
	public void Show(bool visible)
	{
		this.gameObject.SetActiveRecursively(visible);
	}
}
