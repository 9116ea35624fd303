// Stand-in for the EasingFunctions snippet's Easing class: ease-in curves for each EasingType (0 maps to 0, 1 to 1).
using System;

namespace EasingFunctions
{
	public static class Easing
	{
		public static float EaseIn(double linearStep, EasingType type)
		{
			switch (type)
			{
			case EasingType.Step:
				return linearStep < 0.5 ? 0f : 1f;
			case EasingType.Linear:
				return (float)linearStep;
			case EasingType.Sine:
				return (float)(1.0 - Math.Cos(linearStep * Math.PI / 2.0));
			case EasingType.Quadratic:
				return (float)Math.Pow(linearStep, 2);
			case EasingType.Cubic:
				return (float)Math.Pow(linearStep, 3);
			case EasingType.Quartic:
				return (float)Math.Pow(linearStep, 4);
			case EasingType.Quintic:
				return (float)Math.Pow(linearStep, 5);
			default:
				throw new ArgumentOutOfRangeException("type");
			}
		}
	}
}
