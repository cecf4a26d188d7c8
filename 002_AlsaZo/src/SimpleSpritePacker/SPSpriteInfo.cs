/*
 * Pairs a source object with a target sprite, deriving a name and size from whichever is set, and
 * sorts instances by name.
 */
using System;
using UnityEngine;

namespace SimpleSpritePacker
{
	[Serializable]
	public class SPSpriteInfo : IComparable<SPSpriteInfo>
	{
		public UnityEngine.Object   source;
		public Sprite               targetSprite;

		public string name
		{
			get
			{
				if( targetSprite != null )
					return targetSprite.name;

				if( source != null )
					return source.name;

				return string.Empty;
			}
		}

		/// <summary>
		/// Source takes priority here; a source that is neither Texture2D nor Sprite yields zero
		/// without falling back to targetSprite.
		/// </summary>
		public Vector2 sizeForComparison
		{
			get
			{
				if( source != null )
				{
					if( source is Texture2D )
						return new Vector2( ( source as Texture2D ).width, ( source as Texture2D ).height );
					else if( source is Sprite )
						return ( source as Sprite ).rect.size;
				}
				else if( targetSprite != null )
				{
					return targetSprite.rect.size;
				}

				return Vector2.zero;
			}
		}

		public int CompareTo( SPSpriteInfo other )
		{
			return this.name.CompareTo( other.name );
		}
	}
}
