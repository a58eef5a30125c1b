/*
 * Ball kinds, sizes and speeds. BallController steps the size with ++ and --, so Small, Normal and
 * Big stay in that order.
 */
public enum BallType {Normal, Weak, Acid, Electric};

public enum BallSizeType {Small, Normal, Big};

public enum BallSpeedType {Slow, Normal, Fast};
