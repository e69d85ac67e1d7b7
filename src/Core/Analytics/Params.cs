/*
 * Holds parameter-name constants for event parameters. When they are used as Hashtable keys,
 * FacebookProvider passes each key's ToString, which for a string is the same text, as the
 * Facebook parameter name. Every value here is distinct, and because each is const it is copied
 * into callers when they compile.
 */
namespace Core.Analytics
{
	public class Params
	{
		/// <summary>
		/// Keys are snake_case throughout, unlike a few Events values.
		/// </summary>
		public const string BALLS = "balls";
		public const string CANNON_ID = "cannon_id";
		public const string BALL_ID = "ball_id";
		public const string BACKGROUND_ID = "background_id";
		public const string BLOCKS_REMAINING = "blocks_remaining";
		/// <summary>
		/// The value orders words differently from the constant: BLOCKS_TOTAL_VALUE sends
		/// total_block_value and BLOCKS_AVG_VALUE sends avg_block_value.
		/// </summary>
		public const string BLOCKS_TOTAL_VALUE = "total_block_value";
		public const string BLOCKS_AVG_VALUE = "avg_block_value";
		public const string LEVEL_REACHED = "level_reached";
		public const string POWER_UPS_USED = "powerups_used";
		public const string COMPETITION_ID = "competition_id";
		public const string TEAM_ID = "team_id";
		public const string SESSIONS = "sessions";
		public const string TENS_MADE = "tens_made";
		public const string UNDOS_USED = "undos_used";
		public const string SHUFFLES_USED = "shuffles_used";
		public const string BOMB_USED = "bomb_used";
		public const string COMBOS_DONE = "combos_done";
		public const string MULTILINE_DONE = "multiline_done";
		public const string CLEARS_DONE = "clears_done";
		public const string SCORE = "score";
		public const string LEVEL_ID = "level_id";
		public const string LEVEL_NUMBER = "level_number";
		public const string TIME_STARTED = "time_started";
		public const string REASON = "reason";
		public const string LOCATION = "location";
		public const string MESSAGE = "message";
		public const string DICE = "dice";
		public const string DICE_ID = "dice_id";
		public const string MULTIPLIER = "multiplier";
		public const string AMOUNT = "amount";
		public const string COUNT = "count";
		/// <summary>
		/// Product keys come in several forms: product_id here, and product_code, purchase_id,
		/// product_id_new and product_id_old further down, each a separate key.
		/// </summary>
		public const string PRODUCT_ID = "product_id";
		/// <summary>
		/// cost is its own key; cost_code, cost_type, cost_value and cost_value_usd below are
		/// separate keys with no link to it.
		/// </summary>
		public const string COST = "cost";
		public const string CHOICE = "choice";
		public const string METHOD = "method";
		public const string COIN_AMOUNT = "coin_amount";
		public const string COIN_BONUS = "coin_bonus";
		public const string ROTATES_USED = "rotates_used";
		public const string DAYS_REMAINING = "days_remaining";
		public const string ID = "id";
		public const string CAUSE = "cause";
		public const string ENABLED = "enabled";
		/// <summary>
		/// This NAME is a parameter key, distinct from the NAME constants on the provider classes,
		/// which hold provider names.
		/// </summary>
		public const string NAME = "name";
		public const string STARS = "stars";
		public const string HIGH_STARS = "high_stars";
		/// <summary>
		/// The daily-spin keys are the bare words bonus and day, so any other parameter sent as
		/// bonus or day in the same event would share the key.
		/// </summary>
		public const string DAILY_SPIN_BONUS = "bonus";
		public const string DAILY_SPIN_DAY = "day";
		public const string PRODUCT_CODE = "product_code";
		public const string PURCHASE_ID = "purchase_id";
		public const string IS_CASH_SPEND = "is_cash_spend";
		public const string COST_CODE = "cost_code";
		public const string COST_TYPE = "cost_type";
		public const string COST_VALUE = "cost_value";
		public const string COST_VALUE_USD = "cost_value_usd";
		public const string PRODUCT_ID_NEW = "product_id_new";
		public const string PRODUCT_ID_OLD = "product_id_old";
		public const string EQUIP = "equip";
		/// <summary>
		/// EQUIP_LATER_SHOWN sends later_shown, with no equip prefix.
		/// </summary>
		public const string EQUIP_LATER_SHOWN = "later_shown";
		public const string XP_LEVEL = "xp_level";
		public const string CAR_TYPE = "car_type";
		public const string XP_AWARDED = "xp_awarded";
		public const string STATUS = "status";
		public const string NUM_LAPS = "num_laps";
		public const string LAST_LAP = "last_lap";
		public const string LAST_CHANCE_USED = "last_chance_used";
		public const string SKIP_LEVEL_USED = "skip_level_used";
		public const string HINT_USED = "hint_used";
		public const string NEXT_OPTION = "next_option";
		public const string SPEED = "speed";
		public const string TIME_SPENT = "time_spent";
		public const string TIME = "time";
		public const string CURRENT_TIME = "current_time";
		public const string TOTAL_BEATS = "total_beats";
		public const string LAST_BEAT = "last_beat";
		public const string BEAT_ID = "beat_id";
		public const string SEE_SOLUTION = "see_solution";
		public const string SLOW_DOWN = "slow_down";
		public const string HELPING_HAND = "helping_hand";
		public const string UNLOCK_OFFERED = "unlock_offered";
		public const string TYPE = "type";
		/// <summary>
		/// The constant's name is spelled differently from its value, no_consent_allowed, and the
		/// value is what is sent.
		/// </summary>
		public const string NO_CONSTENT_ALLOWED = "no_consent_allowed";
		public const string VERSION = "version";
	}
}
