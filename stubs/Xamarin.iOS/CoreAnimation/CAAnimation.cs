// Stand-in for iOS: CoreAnimation's animations and transactions. Animations are only kept on their layer;
// a transaction's completion block runs when the outermost transaction commits.
using System;
using Foundation;

namespace CoreAnimation
{
	public class CAAnimation : NSObject
	{
		public virtual double Duration { get; set; }
		public virtual float RepeatCount { get; set; }
	}

	public class CAPropertyAnimation : CAAnimation
	{
		public virtual string KeyPath { get; set; }
	}

	public class CABasicAnimation : CAPropertyAnimation
	{
		public static CABasicAnimation FromKeyPath(string path)
		{
			CABasicAnimation animation = new CABasicAnimation();
			animation.KeyPath = path;
			return animation;
		}

		public virtual NSObject To { get; set; }
	}

	public static class CATransaction
	{
		[ThreadStatic]
		static int depth;
		[ThreadStatic]
		static Action completionBlock;

		public static void Begin()
		{
			depth++;
		}

		public static void Commit()
		{
			if (depth > 0)
			{
				depth--;
			}
			if (depth == 0)
			{
				Action block = completionBlock;
				completionBlock = null;
				if (block != null)
				{
					block();
				}
			}
		}

		public static Action CompletionBlock
		{
			get { return completionBlock; }
			set { completionBlock = value; }
		}
	}
}
