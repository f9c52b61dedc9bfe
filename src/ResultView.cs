/*
 * Plain holder of result-screen object references, an initialised flag and an untyped m_pResult
 * list; nothing here fills or reads them.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

internal class ResultView
{
    public GameObject icon;
    public GameObject name;
    public GameObject id;
    public GameObject home;
    public GameObject all;
    public GameObject allPng;
    public GameObject yinjia;
    public GameObject paoshou;
    public GameObject scroll;
    public bool bInit = false;

    public ArrayList m_pResult = new ArrayList();
}
