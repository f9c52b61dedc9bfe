using UnityEngine;

/// <summary>
/// Values run 0 to 6 in declaration order, so inserting a member renumbers everything after it.
/// </summary>
enum CardOptSoundType
{
    kChi = 0,			// 吃 
	kPeng,				// 碰
	kGang,				// 杠
    kHu,                 // 胡
    kBaoding,            // 包顶
    kMingbai,			// 明白
    kDabao              // 大包
}
