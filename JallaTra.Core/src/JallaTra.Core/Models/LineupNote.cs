/*
 * A message with a creation time and an optional, nullable expiry time.
 */
using System;

namespace JallaTra.Core.Models
{
	public class LineupNote
	{
		public DateTime CreatedAt {
			get;
			set;
		}

		public DateTime? ExpiresAt {
			get;
			set;
		}

		public string Message {
			get;
			set;
		}
	}
}
