/*
 * Holds three arrays of tag ids, for duration, trainer and equipment, each replaced whole through
 * its own setter.
 */
using System;

namespace Member.Base.Utils
{
    public class WorkoutTags
    {
        public long[] DurationIds { get; private set; }

        public long[] TrainerIds { get; private set; }

        public long[] EquipmentIds { get; private set; }

        /// <summary>
        /// Leaves all three arrays null until a setter runs.
        /// </summary>
        public WorkoutTags()
        {
        }

        public WorkoutTags(long duration, long trainer, long equipment)
        {
            SetDurationTagIds(new[] { duration });
            SetTrainerTagIds(new[] { trainer });
            SetEquipmentTagIds(new[] { equipment });
        }

        /// <summary>
        /// A null argument is stored as an empty array, so after any setter call the property is
        /// never null. Calling with no arguments also gives an empty array.
        /// </summary>
        public void SetTrainerTagIds(params long[] trainerIds)
        {
            TrainerIds = trainerIds ?? Array.Empty<long>();
        }

        public void SetEquipmentTagIds(params long[] equipmentIds)
        {
            EquipmentIds = equipmentIds ?? Array.Empty<long>();
        }

        public void SetDurationTagIds(params long[] durationIds)
        {
            DurationIds = durationIds ?? Array.Empty<long>();
        }
    }
}
