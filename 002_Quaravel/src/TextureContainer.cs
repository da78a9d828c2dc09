using System.Collections.Generic;
using Quaravel;

namespace Quaravel
{
	using UnityEngine;

	/// <summary>
	/// Holds one or more frames; the first frame is the one Texture returns.
	/// </summary>
	public class TextureContainer
	{
		internal class AnimationFrame
		{
			private Texture2D _texture;
			private float _delayInSeconds;
			
			public Texture2D Texture
			{
				get { return _texture; }
			}
			
			public AnimationFrame(Texture2D pTexture, float pDelayInSeconds)
			{
				_texture = pTexture;
				_delayInSeconds = pDelayInSeconds;
			}
		}
		
		List<AnimationFrame> _textureList;
		int _width;
		int _height;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="TextureContainer"/> class; with the given
		/// texture, width and height.
		/// </summary>
		/// <param name='pTexture'>
		/// The texture data to be stored in the container.
		/// </param>
		/// <param name='pWidth'>
		/// The width of the texture.
		/// </param>
		/// <param name='pHeight'>
		/// The height of the texture.
		/// </param>
		public TextureContainer(Texture2D pTexture, int pWidth, int pHeight)
		{
			if(pTexture != null)
			{
				_textureList = new List<AnimationFrame>();
				// A single still image is stored as one frame with no delay.
				_textureList.Add(new AnimationFrame(pTexture, 0.0f));
			}
			
			_width = pWidth;
			_height = pHeight;
		}

		internal TextureContainer(List<AnimationFrame> pTextureFrames, int pWidth, int pHeight)
		{
			// Null or empty frame lists leave the container with no texture, so HasTexture is
			// false.
			if(pTextureFrames != null && pTextureFrames.Count > 0)
			{
				_textureList = new List<AnimationFrame>(pTextureFrames);
			}

			_width = pWidth;
			_height = pHeight;
		}

		public bool HasTexture
		{
			get { return (_textureList != null && _textureList.Count > 0); }
		}
		
		public Texture2D Texture
		{
			get { 
				if(HasTexture)
				{
					// Only the first frame is exposed; the rest are kept for animation.
					return _textureList[0].Texture;
				}
				
				return null;
			}
		}
		
		internal void DestroyTextures()
		{
			if(HasTexture)
			{
				for(int i = 0; i < _textureList.Count; ++i)
				{
					// Unity textures are not freed by garbage collection, so each frame is
					// destroyed explicitly.
					Texture2D.Destroy(_textureList[i].Texture);
				}
				
				// Clearing the list makes HasTexture false, so a second call does nothing.
				_textureList.Clear();
			}
		}
	}
}
