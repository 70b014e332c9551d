
	// Each parent entry of the table of contents gets a plus/minus image that shows or hides its nested list;
	// the nested lists start collapsed.
	(function () {
		var toc = document.getElementById('toc');
		if (!toc) return;
		var parents = toc.getElementsByTagName('a');
		for (var i = 0; i < parents.length; i++) {
			var link = parents[i];
			if (link.className !== 'parent') continue;
			var list = link.parentNode.getElementsByTagName('ul')[0];
			if (!list) continue;
			list.style.display = 'none';
			var image = document.createElement('img');
			image.className = 'toggle';
			image.src = '<%plusImage%>';
			image.onclick = (function (list, image) {
				return function () {
					var collapsed = list.style.display === 'none';
					list.style.display = collapsed ? '' : 'none';
					image.src = collapsed ? '<%minusImage%>' : '<%plusImage%>';
				};
			})(list, image);
			link.parentNode.insertBefore(image, link);
		}
	})();