/*
 * Kinds of bonus. The values index BonusController's bonusSprite, bonusTimer and bonusText arrays,
 * so the order is fixed; bonusNone comes first as the default of a block without bonus.
 */
public enum BonusType {
	bonusNone,
	bonus3xBall,
	bonusBall,
	bonusBadStar,
	bonusBigBall,
	bonusBigPad,
	bonusDeath,
	bonusLife,
	bonusRocket,
	bonusShield,
	bonusSmallBall,
	bonusSmallPad,
	bonusStar,
	bonusHellSpark,
	bonusSwapDirections,
	bonusLowGravity,
	bonusHighGravity,
	bonusSpark,
	bonusWeakBall,
	bonusAcidBall,
	bonusElectricBall,
	bonus2xScore,
	bonus3xScore,
	bonusSlowBall,
	bonusFastBall,
	bonusCrazyRay,
	bonusRandom
}
