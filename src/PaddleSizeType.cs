/*
 * Paddle sizes. PlayerController.IncSize and DecSize step them as 0, 1 and 2.
 */
public enum PaddleSizeType {Small = 0, Normal = 1, Big = 2};
