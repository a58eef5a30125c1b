/*
 * Ball kinds, sizes and speeds. BallController steps the size with ++ and --, so Small, Normal and
 * Big stay in that order. Normal is the default speed, which a ball made straight from its prefab has.
 */
public enum BallType {Normal, Weak, Acid, Electric};

public enum BallSizeType {Small, Normal, Big};

public enum BallSpeedType {Slow = -1, Normal = 0, Fast = 1};
