using UnityEngine;
using System;

/// <summary> 배포될 Event 날짜 정보</summary>
public class FestivalDate : IComparable 
{
	public int index;
	public int start_date;	// FestivalDate Class 생성시 ( yyMMdd ) 00 - 23 시간 까지 포함.
	public int end_date;	// FestivalDate Class 생성시 ( yyMMdd ) 00 - 23 시간 까지 포함.
    public bool is_festival;
	
	public FestivalDate(int index, int start_date, int end_date, int current_date )
	{
		this.index = index;
		this.start_date = start_date;
		this.end_date = end_date;
		
		if ( current_date <= end_date && current_date >= start_date )
			is_festival = true;
		else
			is_festival = false;
	}
	
	public int CompareTo(object obj)
	{
	    FestivalDate other = (obj as FestivalDate);

	    // 축제중인 것이 상위로 올라감.
		if ( is_festival && other.is_festival == false )
			return -1;
                
		// 둘 다 축제중이거나 둘 다 아니라면 index 값에 따라 이르게 배포되는 것을 상위로 올림. 
		if ( is_festival || other.is_festival == false )  
			return index.CompareTo(other.index);
			     
	    return 1;
	}
}
