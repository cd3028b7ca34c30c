/*
 * Schedules and runs one living story for one character, recording when the entry was created,
 * when it should run and when it ran. Execute checks whether the story is open to the character
 * and, if so, applies the story's quality effects and collects their messages. When the story has
 * a linked story, Execute also returns a new entry for it, timed by that story's AfterHours. The
 * world comes from the story.
 */
using System;
using Priderel.Core.Interfaces;
using Priderel.Core.Provider;
using Priderel.Core.Result;
using Priderel.Interfaces.ResultInterfaces;
using Newtonsoft.Json;

namespace Priderel.Core
{
	public class CharacterLivingStory : Entity, IWorldContained
	{
		public CharacterLivingStory()
		{
			CreatedAt = Clock.Instance.Now();
		}

		#region Properties

		public virtual Character Character { get; set; }

		public virtual LivingStory LivingStory { get; set; }

		public virtual DateTime CreatedAt { get; set; }

		public virtual DateTime DateTimeToExecute { get; set; }

		public virtual DateTime? DateTimeExecuted { get; set; }

		public virtual string LogMessage { get; set; }

		/// <summary>
		/// Always stamps DateTimeExecuted and LogMessage. The result starts as a failure and is
		/// replaced only when OpenFor succeeds.
		/// </summary>
		public virtual Result<CharacterLivingStory> Execute()
		{
			DateTimeExecuted = Clock.Instance.Now();
			var logMessage = "Not eligible";
			var result = Result<CharacterLivingStory>.Failure(logMessage);
			if(LivingStory.OpenFor(Character))
			{
				result = Result<CharacterLivingStory>.Success();
				var changes = LivingStory.BestowQualityEffects(Character);
				result.Message = changes.GetMessagesAsString();
				logMessage = "Eligible";
                if (LivingStory.LinkedLivingStory != null)
                {
                    logMessage += " , new linked story : " + LivingStory.LinkedLivingStory.Name;
                    // The follow-up entry is only returned in Content, not saved here. For
                    // example, AfterHours 24 sets its run time one day after now.
                    var conditionalEvent = new CharacterLivingStory
                    {
                        Character = Character,
                        LivingStory = LivingStory.LinkedLivingStory,
                        DateTimeToExecute = Clock.Instance.Now().AddHours(LivingStory.LinkedLivingStory.AfterHours)
                    };
                    result.Content = conditionalEvent;
                }
			}

			// The log text ends with the time of execution, e.g. "Eligible" followed by the
			// current clock value.
			LogMessage = logMessage + " " + Clock.Instance.Now();

			return result;
		}
		#endregion

		public virtual World World
		{
            // Reads through LivingStory, so LivingStory must be set before World is used.
            get { return LivingStory.World; }
		}
	}
}
