// Stands in for UniGif, the GIF decoder that the Quaravel SDK uses for avatars (namespace
// Quaravel.ThirdParty). Decoding is handed on to SixLabors.ImageSharp; each frame becomes a
// Texture2D.
using System.Collections.Generic;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using UnityEngine;

namespace Quaravel.ThirdParty
{
	public static class UniGif
	{
		public class GifTexture
		{
			public Texture2D texture2d;
			public float delaySec;
		}

		/// <summary>
		/// True when the data starts with a GIF signature ("GIF87a" or "GIF89a").
		/// </summary>
		public static bool IsGifImage(byte[] pBytes)
		{
			return pBytes != null && pBytes.Length >= 6 && pBytes[0] == 'G' && pBytes[1] == 'I' && pBytes[2] == 'F'
				&& pBytes[3] == '8' && (pBytes[4] == '7' || pBytes[4] == '9') && pBytes[5] == 'a';
		}

		/// <summary>
		/// One texture per frame with its delay in seconds; pLoopCount is the GIF's repeat count
		/// (0 = for ever). Data that does not decode gives null.
		/// </summary>
		public static List<GifTexture> GetTextureList(byte[] pBytes, out int pLoopCount, out int pWidth, out int pHeight,
			FilterMode pFilterMode, TextureWrapMode pWrapMode, bool pDebugLog)
		{
			pLoopCount = 0;
			pWidth = 0;
			pHeight = 0;
			Image<Rgba32> image;
			try
			{
				image = Image.Load<Rgba32>(pBytes);
			}
			catch (System.Exception exception)
			{
				Debug.LogError("UniGif: cannot decode the GIF: " + exception.Message);
				return null;
			}

			using (image)
			{
				pLoopCount = image.Metadata.GetGifMetadata().RepeatCount;
				pWidth = image.Width;
				pHeight = image.Height;
				List<GifTexture> frames = new List<GifTexture>();
				for (int frameIndex = 0; frameIndex < image.Frames.Count; frameIndex++)
				{
					ImageFrame<Rgba32> frame = image.Frames[frameIndex];
					Color32[] pixels = new Color32[pWidth * pHeight];
					for (int y = 0; y < pHeight; y++)
					{
						for (int x = 0; x < pWidth; x++)
						{
							// Texture rows run from the bottom up, image rows from the top down.
							Rgba32 pixel = frame[x, y];
							pixels[(pHeight - 1 - y) * pWidth + x] = new Color32(pixel.R, pixel.G, pixel.B, pixel.A);
						}
					}

					Texture2D texture = new Texture2D(pWidth, pHeight, TextureFormat.ARGB32, false);
					texture.filterMode = pFilterMode;
					texture.wrapMode = pWrapMode;
					texture.SetPixels32(pixels);
					texture.Apply();
					frames.Add(new GifTexture { texture2d = texture, delaySec = frame.Metadata.GetGifMetadata().FrameDelay / 100f });
					if (pDebugLog)
					{
						Debug.Log("UniGif: frame " + frameIndex + " " + pWidth + "x" + pHeight);
					}
				}
				return frames;
			}
		}
	}
}
