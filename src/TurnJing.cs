/*
 * Decodes per-seat pick data from an UnSerialize stream into static arrays shared across the
 * program. parsePick reads a type code and then four seat records whose layout depends on that
 * type. For type 2 it also unpacks a nested byte string into the per-seat history in pTurnDataMap.
 * parseBackPick fills turnJingBack with a shorter record. PlayerWaitStatus groups one seat slot's
 * objects for WaitView.
 */
using System.Collections.Generic;
using UnityEngine;
public class TurnJing
{
	public int idx;
	public int up;
	public int upVice;	
	public int down;
	public int downVice;
	public int left;
	public int leftVice;
	public int right;
	public int rightVice;
	public bool upOverload;
	public bool downOverload;
	public bool leftOverload;
	public bool rightOverload;
	public int  upBroke;
	public int  downBroke;
	public int  leftBroke;
	public int  rightBroke;

	public class TurnData
	{
		public int iPositivePick;
		public int iCopyPick;
		public int iWashedOff;
		public bool bIsOverload;
	}
		
	/// <summary>
	/// Keyed by seat 0 to 3 and replaced with an empty map on every parsePick call, so only type 2
	/// leaves entries in it.
	/// </summary>
	public static Dictionary<int,List<TurnData>> pTurnDataMap = new Dictionary<int,List<TurnData>>();	

	public static TurnJing[] turnJing     = new TurnJing[4];
	public static TurnJing[] turnJingBack = new TurnJing[4];

	public static void parsePick(UnSerialize ar){
		pTurnDataMap = new Dictionary<int, List<TurnData>>();

		int type = ar.getInt ();

		// Per seat the order is idx, up, upVice, down, downVice, upOverload, downOverload,
		// upBroke, downBroke. Types 7 and 8 drop every down field, and type 4 appends the left and
		// right fields.
		for(int i = 0;i < 4;i++){
			turnJing[i]        = new TurnJing ();
			turnJing[i].idx    = ar.getInt ();
			turnJing[i].up     = ar.getInt ();	
			turnJing[i].upVice = ar.getInt ();	
			if(type == 7 || type == 8){

			}else{
				turnJing[i].down   = ar.getInt ();	
				turnJing[i].downVice = ar.getInt ();
			}
			turnJing[i].upOverload = ar.getBool();
			if(type == 7 || type == 8){

			}else{
				turnJing[i].downOverload = ar.getBool();
			}
			turnJing[i].upBroke = ar.getInt();
			if(type == 7 || type == 8){

			}else{
				turnJing[i].downBroke = ar.getInt();
			}
			if(type == 4){
				turnJing[i].left = ar.getInt ();	
				turnJing[i].leftVice = ar.getInt ();	
				turnJing[i].right    = ar.getInt ();
				turnJing[i].rightVice = ar.getInt ();
				turnJing[i].leftOverload = ar.getBool();
				turnJing[i].rightOverload = ar.getBool();
				turnJing[i].leftBroke = ar.getInt();
				turnJing[i].rightBroke = ar.getInt();
			}
		}

		if(type == 2){
			UnSerialize packageAR = new UnSerialize ();
			packageAR.unpackage(ar.getByteString());
			int jushu = packageAR.getInt();
			for(int i = 0;i < 4;i++){
				// Each seat list starts with the up and down entries just read. For example, jushu
				// 3 gives five entries: indices 0 and 1 from the record, and 2 to 4 from the
				// rounds.
				List<TurnData> list = new List<TurnData>();
				TurnData temp1 = new TurnData();
				temp1.iPositivePick = turnJing[i].up;
				temp1.iCopyPick     = turnJing[i].upVice;
				temp1.iWashedOff    = turnJing[i].upBroke;
				temp1.bIsOverload   = turnJing[i].upOverload;
				list.Add(temp1);
				TurnData temp2 = new TurnData();
				temp2.iPositivePick = turnJing[i].down;
				temp2.iCopyPick     = turnJing[i].downVice;
				temp2.iWashedOff    = turnJing[i].downBroke;
				temp2.bIsOverload   = turnJing[i].downOverload;
				list.Add(temp2);
				pTurnDataMap.Add(i,list);
			}
			// Rounds are stored one after another with four seats each, so entry j of a round goes
			// to seat j's list.
			for(int i = 0;i < jushu;i++){
				for(int j = 0;j < 4;j++){
					TurnData temp   = new TurnData();
					temp.iPositivePick = packageAR.getInt ();
					temp.iCopyPick     = packageAR.getInt ();
					temp.iWashedOff    = packageAR.getInt ();
					temp.bIsOverload   = packageAR.getBool();
					pTurnDataMap [j].Add (temp);
				}
			}
		}
	}

	public static void parseBackPick(UnSerialize ar){
		for(int i = 0;i < 4;i++){
			turnJingBack[i]        = new TurnJing ();
			turnJingBack[i].up     = ar.getInt ();	
			turnJingBack[i].upVice = ar.getInt ();	
			// The broke count comes before the overload flag here, the reverse of parsePick.
			turnJingBack[i].upBroke = ar.getInt();
			turnJingBack[i].upOverload = ar.getBool();
		}
	}

}

class PlayerWaitStatus
{
	public GameObject icon;
	public GameObject name;
	public GameObject number;
	public GameObject status;
	public GameObject root;
	public GameObject tag;
	public GameObject online;
	public GameObject wait;//等待状态
	public GameObject sound;//语音图片
	/// <summary>
	/// Set once the seat's name and avatar are filled, so WaitView.Update skips that seat.
	/// </summary>
	public bool bInit;
};
