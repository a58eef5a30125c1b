/*
 * Parameters of BackgroundColor: the function of a layer, the texture size (the side is
 * 64 * 2^value) and how the layers mix.
 */
public enum BackgroundColorFunType {Line, SinX, SinY, SinY_SinX, Cos, Sin, Abs_Cos, Pattern_Circle, Pattern_Sun, Pattern_CircleRand, Pattern_Texture, GradientV};

public enum BackgroundColorTextureSizeType {Size64, Size128, Size256, Size512};

public enum BackgroundColorMixType {Mul};
