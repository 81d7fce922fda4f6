// Stand-in for iOS: CoreAnimation's layer: keeps its geometry, looks, sublayers and animations; draws nothing.
using System;
using System.Collections.Generic;
using CoreGraphics;
using Foundation;

namespace CoreAnimation
{
	public class CALayer : NSObject
	{
		readonly List<CALayer> sublayers = new List<CALayer>();
		readonly Dictionary<string, CAAnimation> animations = new Dictionary<string, CAAnimation>();
		CALayer superLayer;
		CGRect frame;

		public CALayer()
		{
			Opacity = 1;
			ContentsScale = 1;
			ShadowOffset = new CGSize(0, -3);
		}

		#region Geometry

		public virtual CGRect Frame
		{
			get { return frame; }
			set { frame = value; }
		}

		public virtual CGRect Bounds
		{
			// Bounds here always starts at (0,0) and only follows the frame's size, so setting
			// Bounds to (5,5,100,50) reads back as (0,0,100,50); CoreAnimation keeps the bounds
			// origin that was set.
			get { return new CGRect(0, 0, frame.Width, frame.Height); }
			set
			{
				CGPoint center = Position;
				frame = new CGRect(center.X - value.Width / 2, center.Y - value.Height / 2, value.Width, value.Height);
			}
		}

		public virtual CGPoint Position
		{
			get { return new CGPoint(frame.GetMidX(), frame.GetMidY()); }
			set { frame = new CGRect(value.X - frame.Width / 2, value.Y - frame.Height / 2, frame.Width, frame.Height); }
		}

		public virtual nfloat ZPosition { get; set; }
		public virtual nfloat ContentsScale { get; set; }

		#endregion

		#region Looks

		public virtual CGColor BackgroundColor { get; set; }
		public virtual nfloat CornerRadius { get; set; }
		public virtual CGSize ShadowOffset { get; set; }
		public virtual float Opacity { get; set; }
		public virtual CALayer Mask { get; set; }

		#endregion

		#region Layer tree

		public virtual CALayer[] Sublayers
		{
			get { return sublayers.Count == 0 ? null : sublayers.ToArray(); }
		}

		public virtual void AddSublayer(CALayer layer)
		{
			layer.RemoveFromSuperLayer();
			sublayers.Add(layer);
			layer.superLayer = this;
		}

		public virtual void RemoveFromSuperLayer()
		{
			if (superLayer != null)
			{
				superLayer.sublayers.Remove(this);
				superLayer = null;
			}
		}

		#endregion

		#region Animations

		public virtual void AddAnimation(CAAnimation animation, string key)
		{
			animations[key ?? String.Empty] = animation;
		}

		public virtual void RemoveAllAnimations()
		{
			animations.Clear();
		}

		#endregion

		#region Drawing (none)

		public virtual void RenderInContext(CGContext ctx)
		{
		}

		#endregion
	}

	public class CAShapeLayer : CALayer
	{
		public CAShapeLayer()
		{
		}

		public virtual CGPath Path { get; set; }
	}

	public class CATextLayer : CALayer
	{
		public CATextLayer()
		{
		}

		public virtual NSAttributedString AttributedString { get; set; }
		public virtual bool Wrapped { get; set; }
	}
}
