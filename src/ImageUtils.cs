/*
 * Loads images as UI sprites through a static cache keyed by resource path, and reads files from
 * disk for textures and MD5 hashes. The two sprite methods share that cache, so a sprite built by
 * one is returned by the other for the same name; nothing here removes entries.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System;

public class ImageUtils
{
	static Dictionary<string, Sprite> m_mapData = new Dictionary<string, Sprite>( );
	public static void ChangeImageFromFile( GameObject obj, string filename )
	{
		if( m_mapData.ContainsKey( filename ) )
		{
			Image pImage = obj.GetComponent<Image>( );
			pImage.sprite = m_mapData[filename];	
		}
		else
		{
			Texture2D tmpTex2D = Resources.Load(filename) as Texture2D ;
			// A failed load is only logged and not cached, so each later call for that name tries
			// Resources.Load again.
			if( null != tmpTex2D )
			{
				Image pImage = obj.GetComponent<Image>( );
				// 生成Sprite
				Sprite sprite = Sprite.Create(tmpTex2D, new Rect(0,0,tmpTex2D.width,tmpTex2D.height), new Vector2(0.5f, 0.5f));
				// The sprite spans the whole texture with a centered pivot, and it is cached only
				// after being assigned.
				pImage.sprite = sprite;
				m_mapData[filename] = sprite;	
			}
			else
			{
				Debug.Log("filename="+filename);
			}
			
		}
	}

	public static Sprite GetPickSprite( string filename )
	{
		Sprite sprite = null;
		if( m_mapData.ContainsKey( filename ) )
		{
			sprite = m_mapData[filename];
		}
		else
		{
			Texture2D tmpTex2D = Resources.Load( filename ) as Texture2D ;
			if( null != tmpTex2D )
			{
				// 生成Sprite
				sprite = Sprite.Create( tmpTex2D, new Rect( 0,0,tmpTex2D.width,tmpTex2D.height ), new Vector2( 0.5f, 0.5f ) );
				m_mapData[filename] = sprite;	
			}
		}

		// Returns null when the name is neither cached nor loadable; unlike ChangeImageFromFile,
		// it logs nothing.
		return sprite;
	}

	public static byte[] ReadPNG(string path){
		FileStream fs = new FileStream(path,FileMode.Open,FileAccess.Read);
		fs.Seek(0, SeekOrigin.Begin);
		byte[] bytes = new byte[fs.Length];
		fs.Read(bytes, 0, (int)fs.Length);
		fs.Close();
		fs.Dispose();
		fs = null;
	
		return bytes;
	}

	public static Texture2D LoadFromFile( string path )
	{
		// The 1x1 size is only initial; LoadImage resizes the texture to the decoded image.
		var texture = new Texture2D(1, 1);
		texture.LoadImage( ReadPNG( path ) );
		return texture;
	}

	//取某个文件的md5值
	public static string GetMD5HashFromFile(string fileName)
	{
		try
		{
			FileStream file = new FileStream(fileName, FileMode.Open);
			MD5 md5 = new MD5CryptoServiceProvider();
			byte[] retVal = md5.ComputeHash(file);
			file.Close();

			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < retVal.Length; i++)
			{
				// Format x2 gives two lowercase hex digits per byte, so the 16-byte MD5 yields 32
				// characters.
				sb.Append(retVal[i].ToString("x2"));
			}
			return sb.ToString();
		}
		catch (Exception ex)
		{
			// Any failure is rethrown as a plain Exception that carries only the original message.
			throw new Exception("GetMD5HashFromFile() fail,error:" + ex.Message);
		}
	}
}
