using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

/// <summary>
/// Values run consecutively from 12288 to 12297, and kNone comes after every prize kind.
/// </summary>
public enum PrizeEnum
{
    kCard1 = 12288,              //幸运值1
    kCard3 = 12289,              //幸运值3
    kCard5 = 12290,              //幸运值5
    kCard10 = 12291,             //幸运值10
    kMobileCard10 = 12292,       //话费卡10元
    kMobileCard20 = 12293,       //话费卡20元
    kMobileCard50 = 12294,       //话费卡50元
    kMobileCard100 = 12295,      //话费卡100元
    kMobile = 12296,             //手机号
    kNone = 12297,               //无描述

}
