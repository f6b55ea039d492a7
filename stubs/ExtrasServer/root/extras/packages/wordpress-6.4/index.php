<?php
// Stand-in for a WordPress site's start page.
$config = __DIR__ . '/wp-config.php';
if (file_exists($config)) require $config;
echo '<h1>' . (defined('WP_SITE_NAME') ? WP_SITE_NAME : 'WordPress') . '</h1>';
