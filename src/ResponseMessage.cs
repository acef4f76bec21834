/*
 * Pairs an api id with the raw response bytes passed to RequestMessage.callBack.
 */
using UnityEngine;

public class ResponseMessage {

	public int api;
	public byte[] content;
	
	public ResponseMessage(int api,byte[] content){
		this.api=api;
		this.content=content;
	}
}
