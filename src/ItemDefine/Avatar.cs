using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
namespace ItemDefine
{
    /// <summary>
    /// The default value of an AnimType field is ITEMTYPE_GOODLUCK.
    /// </summary>
    public enum AnimType
    {
        ITEMTYPE_GOODLUCK = 0,  //好运
        ITEMTYPE_PROP = 1,      //道具
        ITEMTYPE_FACE = 2,      //表情
    }
    //道具表情
    public enum PROPID
    {
        /// <summary>
        /// PROPID starts at zero, so an unset PROPID reads as PROPID_BOMB.
        /// </summary>
        PROPID_BOMB = 0,
        PROPID_FLOWER = 1,
        PROPID_RING = 2,
        PROPID_EGG = 3
    }
    /// <summary>
    /// 表情定义
    /// </summary>
    public enum FACEID
    {
        /// <summary>
        /// Starting at 1 makes each value equal its EMO number, e.g. FACEID_EMO26 = 26. An unset
        /// value of 0 matches no face.
        /// </summary>
        FACEID_EMO1 = 1, //EMO1
        FACEID_EMO2,     //EMO2
        FACEID_EMO3,     //EMO3
        FACEID_EMO4,     //EMO4
        FACEID_EMO5,     //EMO5
        FACEID_EMO6,     //EMO6
        FACEID_EMO7,     //EMO7
        FACEID_EMO8,     //EMO8
        FACEID_EMO9,     //EMO9
        FACEID_EMO10,    //EMO10
        FACEID_EMO11,    //EMO11
        FACEID_EMO12,    //EMO12
        FACEID_EMO13,    //EMO13
        FACEID_EMO14,    //EMO14
        FACEID_EMO15,    //EMO15
        FACEID_EMO16,    //EMO16
        FACEID_EMO17,    //EMO17
        FACEID_EMO18,    //EMO18
        FACEID_EMO19,    //EMO19
        FACEID_EMO20,    //EMO20
        FACEID_EMO21,    //EMO21
        FACEID_EMO22,    //EMO22
        FACEID_EMO23,    //EMO23
        FACEID_EMO24,    //EMO24
        FACEID_EMO25,    //EMO25
        FACEID_EMO26,    //EMO26
    }
}
